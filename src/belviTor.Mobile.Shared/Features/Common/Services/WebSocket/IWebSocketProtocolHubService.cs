/*
 * Protocol hub connection to start and stop, with protocol changes exposed through the
 * ProtocolChanged event.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

public interface IWebSocketProtocolHubService
{
    event EventHandler<ProtocolChangedEventArgs>? ProtocolChanged;

    Task StartAsync();
    Task StopAsync();
}
