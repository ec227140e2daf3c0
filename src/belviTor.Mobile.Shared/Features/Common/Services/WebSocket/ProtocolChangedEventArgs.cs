/*
 * Event arguments that carry one ProtocolChangedMessageDto, fixed at construction.
 */
using System;

namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

public class ProtocolChangedEventArgs(ProtocolChangedMessageDto message) : EventArgs
{
    public ProtocolChangedMessageDto Message { get; } = message;
}
