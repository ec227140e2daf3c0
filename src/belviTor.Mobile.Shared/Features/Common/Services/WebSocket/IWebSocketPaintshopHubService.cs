/*
 * Paintshop hub connection with start and stop, plus a call that reports a scanned task by its
 * guid.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

public interface IWebSocketPaintshopHubService
{
    Task StartAsync();
    Task StopAsync();
    Task SendTaskScannedAsync(string taskGuid);
}
