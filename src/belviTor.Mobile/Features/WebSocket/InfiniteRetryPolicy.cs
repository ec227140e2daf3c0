/*
 * Reconnect policy for SignalR that returns a fixed five-second delay and never null, so
 * reconnecting never stops.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace belviTor.Mobile.Features.WebSocket;

internal class InfiniteRetryPolicy : IRetryPolicy
{
    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
        return TimeSpan.FromSeconds(5);
    }
}
