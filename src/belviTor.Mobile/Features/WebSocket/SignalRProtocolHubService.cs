/*
 * Keeps a SignalR connection to the protocol hub and republishes each ProtocolChanged server
 * message as a .NET event. The connection is built once in the constructor with certificate
 * checking and a reconnect policy that retries forever. Callers then use StartAsync, which
 * connects only while the connection is disconnected, and StopAsync, while DisposeAsync releases
 * the connection.
 */
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Security;

namespace belviTor.Mobile.Features.WebSocket;

public sealed class SignalRProtocolHubService : IWebSocketProtocolHubService
{
    private readonly HubConnection _hubConnection;
    private readonly ILogger<SignalRProtocolHubService> _logger;
    private readonly string _hubUrl;

    public event EventHandler<ProtocolChangedEventArgs> ProtocolChanged;

    public SignalRProtocolHubService(ILogger<SignalRProtocolHubService> logger, IConfiguration configuration)
    {
        _logger = logger;
        // A missing setting becomes an empty string rather than null.
        _hubUrl = configuration["WebSocket:ProtocolHubUrl"] ?? string.Empty;

        _hubConnection = new HubConnectionBuilder()
            .WithUrl(_hubUrl, options =>
            {
                options.HttpMessageHandlerFactory = _ => new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback = (_, _, _, errors) => errors == SslPolicyErrors.None
                };
            })
            .WithAutomaticReconnect(new InfiniteRetryPolicy())
            .Build();

        // SignalR deserializes the payload into the DTO itself; exceptions thrown by event
        // subscribers are caught and logged instead of propagating into the receive callback.
        _hubConnection.On<ProtocolChangedMessageDto>("ProtocolChanged", protocolChangedMessage =>
        {
            try
            {
                ProtocolChanged?.Invoke(this, new ProtocolChangedEventArgs(protocolChangedMessage));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to process ProtocolChanged message: {@Message}", protocolChangedMessage);
            }
        });
    }

    public async Task StartAsync()
    {
        try
        {
            // Starting only from Disconnected avoids a second start while the connection is
            // connecting, connected or reconnecting; errors are logged, not rethrown.
            if (_hubConnection.State == HubConnectionState.Disconnected)
            {
                await _hubConnection.StartAsync();
            }
        }
        catch (Exception e)
        {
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
            _logger.LogError(e, "Failed to stop websocket: {@Message}", e.Message);
        }
    }

    public async ValueTask DisposeAsync()
    {
        await _hubConnection.DisposeAsync();
    }
}
