/*
 * Makes a SignalR client reconnect every five seconds without limit, because NextRetryDelay never
 * returns null.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;

public class InfiniteRetryPolicy : IRetryPolicy
{
    public TimeSpan? NextRetryDelay(RetryContext retryContext)
    {
        return TimeSpan.FromSeconds(5); // Always retry
    }
}
