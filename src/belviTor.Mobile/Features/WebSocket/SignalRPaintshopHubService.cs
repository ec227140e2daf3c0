/*
 * Wraps one SignalR hub connection that is built once in the constructor from the
 * WebSocket:PaintshopHubUrl setting, with automatic reconnection. It exposes start, stop and a
 * single TaskScanned send. The constructor does not connect, so StartAsync must run before a send
 * can go out. Start, stop and send catch their exceptions and only log them, so failures never
 * reach the caller.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

namespace belviTor.Mobile.Features.WebSocket;

public sealed class SignalRPaintshopHubService : IWebSocketPaintshopHubService, IAsyncDisposable
{
    private readonly HubConnection _hubConnection;
    private readonly ILogger<SignalRPaintshopHubService> _logger;
    private readonly string _hubUrl;

    public SignalRPaintshopHubService(
        ILogger<SignalRPaintshopHubService> logger,
        IConfiguration configuration)
    {
        _logger = logger;

        // A missing setting becomes an empty string rather than null, and that string is passed to
        // WithUrl as is.
        _hubUrl = configuration["WebSocket:PaintshopHubUrl"] ?? string.Empty;
        _hubConnection = new HubConnectionBuilder()
            .WithUrl(_hubUrl)
            .WithAutomaticReconnect(new InfiniteRetryPolicy())
            .Build();
    }

    public async Task StartAsync()
    {
        try
        {
            // Only a disconnected connection is started; a connection that is already connecting,
            // connected or reconnecting is left alone, because starting it again would throw.
            if (_hubConnection.State == HubConnectionState.Disconnected)
            {
                await _hubConnection.StartAsync();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to start websocket: {@Message}", ex.Message);
        }
    }

    public async Task StopAsync()
    {
        try
        {
            await _hubConnection.StopAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to stop websocket: {@Message}", ex.Message);
        }
    }

    public async ValueTask DisposeAsync()
    {
        await _hubConnection.DisposeAsync();
    }
        
    public async Task SendTaskScannedAsync(string taskGuid)
    {
        try
        {
            // Messages are not queued: while the state is not Connected (for example during
            // reconnection), the scan is dropped and only a warning is logged.
            if (_hubConnection.State == HubConnectionState.Connected)
            {
                await _hubConnection.SendAsync("TaskScanned", taskGuid);
            }
            else
            {
                _logger.LogWarning("Hub connection not connected. Current state: {State}", _hubConnection.State);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to send TaskScanned message for guid {TaskGuid}", taskGuid);
        }
    }
}
