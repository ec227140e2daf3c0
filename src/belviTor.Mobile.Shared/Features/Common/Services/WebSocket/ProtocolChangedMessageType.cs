/*
 * Kinds of protocol change message, of which picking completion is the only one.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

public enum ProtocolChangedMessageType
{
    ProtocolPickingCompleted
}
