/*
 * The paint shop's hanger queue, kept live from the paint shop hub: every queue change message
 * replaces the list, and while the connection is lost a reconnecting notice is shown. Each hanger
 * can be finished, sent to be painted again or marked as faulty; the hub then sends the new queue.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.Paintshop.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Components.Tasks;

public sealed partial class PaintshopQueue : ComponentBase, IAsyncDisposable
{
    [Inject] public required IStringLocalizer<CommonRes> Loc { get; set; }
    [Inject] public required IPaintshopHttpService PaintshopHttpService { get; set; }
    [Inject] public required IToastService ToastService { get; set; }
    [Inject] public required IConfiguration Configuration { get; set; }

    /// <summary>
    /// Built in OnInitializedAsync and released in DisposeAsync, so it stays null until
    /// initialization has begun.
    /// </summary>
    private HubConnection? _hubConnection;
    /// <summary>
    /// Each queue message replaces the whole list; no action in this component edits it in place.
    /// </summary>
    private IList<PaintQueueItemDto> _queue = [];
    /// <summary>
    /// Set true by the Reconnecting event or a failed first start, and cleared only by the
    /// Reconnected event.
    /// </summary>
    private bool _reconnecting;

    protected override async Task OnInitializedAsync()
    {
        // The WebSocket:PaintshopHubUrl setting supplies the hub address, and InfiniteRetryPolicy
        // drives automatic reconnection.
        _hubConnection = new HubConnectionBuilder()
            .WithUrl(Configuration["WebSocket:PaintshopHubUrl"] ?? string.Empty)
            .WithAutomaticReconnect(new InfiniteRetryPolicy())
            .Build();

        // SignalR runs this handler outside the renderer's context, so InvokeAsync moves the list
        // swap and StateHasChanged onto the component's dispatcher.
        _hubConnection.On<PaintshopQueueChangedMessageDto>(Constants.PaintshopHub.QueueChangedName, message =>
            InvokeAsync(() =>
            {
                _queue = message.Queue;
                StateHasChanged();
            }));
        // Both handlers go through SetReconnectingAsync so the flag changes and the re-render
        // happen on the dispatcher too.
        _hubConnection.Reconnecting += _ => SetReconnectingAsync(true);
        _hubConnection.Reconnected += _ => SetReconnectingAsync(false);

        try
        {
            await _hubConnection.StartAsync();
        }
        catch (Exception)
        {
            // A first connect that throws leaves the component showing the reconnecting notice.
            _reconnecting = true;
        }
    }

    private Task SetReconnectingAsync(bool reconnecting) => InvokeAsync(() =>
    {
        _reconnecting = reconnecting;
        StateHasChanged();
    });

    /// <summary>
    /// Each action sends only the hanger's PaintObject id; _queue is left untouched and Report only
    /// shows a toast.
    /// </summary>
    private async Task FinishAsync(PaintQueueItemDto item) =>
        Report(await PaintshopHttpService.FinishHangerAsync(new FinishHangerRequest(item.PaintObject.Id)), CommonRes.Msg_FinishHangerSuccess);

    private async Task RepeatAsync(PaintQueueItemDto item) =>
        Report(await PaintshopHttpService.RepeatHangingAsync(new RepeatHangingRequest(item.PaintObject.Id)), CommonRes.Msg_RepeatHangingSuccess);

    private async Task MarkFaultyAsync(PaintQueueItemDto item) =>
        Report(await PaintshopHttpService.MarkHangerAsFaultyAsync(new MarkFaultyHangerRequest(item.PaintObject.Id)), CommonRes.Msg_MarkFaultyHangerSuccess);

    /// <summary>
    /// successMessage is a resource key looked up through Loc, while a server error message is
    /// shown as it came, with the generic text used when it is null.
    /// </summary>
    private void Report(Result result, string successMessage)
    {
        if (result.IsSuccess)
            ToastService.ShowSuccess(Loc[successMessage]);
        else
            ToastService.ShowError(result.ErrorMessage ?? Loc[CommonRes.Error_GenericApiMessage]);
    }

    public async ValueTask DisposeAsync()
    {
        // The guard covers disposal before OnInitializedAsync has created the connection.
        if (_hubConnection is not null)
            await _hubConnection.DisposeAsync();
    }
}
