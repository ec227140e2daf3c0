/*
 * Maintains a SignalR connection to the task hub and turns each TaskChanged text message into a
 * typed event for subscribers. Messages arrive as JSON strings and are deserialized here. Failures
 * to parse, start or stop are reported both to Sentry and to the logger instead of being thrown.
 * Callers start and stop the connection explicitly and dispose it when done.
 */
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using Microsoft.AspNetCore.SignalR.Client;
using Sentry;
using System.Net.Security;
using System.Text.Json;

namespace belviTor.Mobile.Features.WebSocket;

public class SignalRService : IWebSocketService
{
    private readonly HubConnection _hubConnection;
    private readonly ILogger<SignalRService> _logger;
    private readonly string _hubUrl;

    public event EventHandler<TaskChangedEventArgs>? TaskChanged;

    public SignalRService(ILogger<SignalRService> logger, IConfiguration configuration)
    {
        _logger = logger;
        _hubUrl = configuration["WebSocket:HubUrl"] ?? string.Empty;

        _hubConnection = new HubConnectionBuilder()
            .WithUrl(_hubUrl, options =>
            {
                options.HttpMessageHandlerFactory = _ => new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (_, _, _, errors) => errors == SslPolicyErrors.None
                };
            })
            .WithAutomaticReconnect()
            .Build();

        _hubConnection.On<string>("TaskChanged", (message) =>
        {
            try
            {
                // Deserialization uses default System.Text.Json options, so JSON property names
                // must match the TaskChangedMessage members' casing exactly; a literal null
                // payload yields null and raises no event.
                var task = JsonSerializer.Deserialize<TaskChangedMessage>(message);
                if (task is not null)
                {
                    TaskChanged?.Invoke(this, new TaskChangedEventArgs(task));
                }
            }
            catch (JsonException ex)
            {
                SentrySdk.CaptureMessage($"Failed to deserialize message: {message}");
                _logger.LogError(ex, "Failed to deserialize message: {@Message}", message);
            }
        });
    }

    public async Task StartAsync()
    {
        try
        {
            if (_hubConnection.State == HubConnectionState.Disconnected)
            {
                await _hubConnection.StartAsync();
            }
        }
        catch (Exception e)
        {
            // The hub URL is included in the Sentry message so a wrong or empty configuration
            // value can be traced.
            SentrySdk.CaptureMessage($"Failed to start web socket at: {_hubUrl}");
            _logger.LogError(e, "Failed to start websocket: {@Message}", e.Message);
        }
    }

    public async Task StopAsync()
    {
        try
        {
            await _hubConnection.StopAsync();
        }
        catch (Exception e)
        {
            SentrySdk.CaptureMessage($"Failed to stop web socket.");
            _logger.LogError(e, "Failed to stop websocket: {@Message}", e.Message);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_hubConnection is not null)
            await _hubConnection.DisposeAsync();
    }
}
