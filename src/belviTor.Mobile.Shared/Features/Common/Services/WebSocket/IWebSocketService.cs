/*
 * Task hub connection to start and stop, with task changes exposed through the TaskChanged event.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket
{
    public interface IWebSocketService
    {
        event EventHandler<TaskChangedEventArgs>? TaskChanged;

        Task StartAsync();
        Task StopAsync();
    }
}
