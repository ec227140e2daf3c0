/*
 * Loads the protocol's tasks that are waiting for warehouse picking after the first render, and
 * wraps each one in a SelectableTask. Scanner reads mark tasks as checked. The checked count
 * drives the page title and the counter class. Once every task is checked, the class becomes
 * "done" and the markup shows the submit button. Submitting sends the checked task ids to complete
 * the protocol, then navigates to the protocol list. A protocol hub subscription, started during
 * initialization, drops tasks and shows a dialog when another worker finishes the same protocol;
 * DisposeAsync undoes both the hub and scanner subscriptions.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.Protocols.Services;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Localization;
using System.Security.Claims;
using Blazored.Toast.Services;
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Route("/protocol-tasks/{ProtocolId:int}")]
public sealed partial class ProtocolTasks : ComponentBase, IAsyncDisposable
{
    [CascadingParameter] public required MainLayout MainLayout { get; set; }

    [Parameter] public required int ProtocolId { get; set; }
    [Inject] public required IStringLocalizer<CommonRes> LocCommon { get; set; }
    [Inject] public required IStringLocalizer<ProductionTaskRes> ProdTaskCommon { get; set; }
    [Inject] public required IDWScanner DWScanner { get; set; }
    [Inject] public required ITaskHttpService TaskHttpService { get; set; }
    [Inject] public required IProtocolHttpService ProtocolHttpService  { get; set; }
    [Inject] public required AuthenticationStateProvider AuthStateProvider { get; set; }
    [Inject] public required NavigationManager NavigationManager { get; set; }
    [Inject] public required IWebSocketProtocolHubService ProtocolHubService { get; set; }
    [Inject] public required IToastService ToastService { get; set; }

    private TaskListResponse? _currentTasksResponse;
    private MainLoader? _mainLoader;
    private InfoDialog? _infoDialog;
    private string _counterCssClass = "todo";
    /// <summary>
    /// Stays 0 when the WorkerId claim is missing or not an integer, and 0 is then sent as is in
    /// the task request.
    /// </summary>
    private int _workerId;
    private ClaimsPrincipal? _currentUser;
    /// <summary>
    /// Replaced as a whole on every load. Index keeps each task's position in the loaded list, so a
    /// task's number stays the same when it moves from the unchecked section to the checked one.
    /// </summary>
    private List<SelectableTask> _selectableTasks = new();

    public async ValueTask DisposeAsync()
    {
        // The handler is detached before the hub stops. The scanner is released by the same
        // class-name key that OnInitialized subscribed with.
        ProtocolHubService.ProtocolChanged -= ProtocolHubServiceOnProtocolChanged;
        await ProtocolHubService.StopAsync();
        DWScanner.Unsubscribe(nameof(ProtocolTasks));
        MainLayout.TooltipManager?.Tooltip.HideTooltip();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        MainLayout.TooltipManager?.Tooltip.HideTooltip();
        DWScanner.Subscribe(nameof(ProtocolTasks), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
        // Always shows 0 of 0 here, because tasks are fetched only after the first render.
        MainLayout.SetPageTitle(string.Format(LocCommon[CommonRes.PageTitle_ProtocolTasks], "0", _selectableTasks.Count), true);
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthStateProvider.GetAuthenticationStateAsync();
        _currentUser = authState?.User;

        if (int.TryParse(authState?.User.FindFirst("WorkerId")?.Value, out var wId))
        {
            _workerId = wId;
        }
        
        await ProtocolHubService.StartAsync();
        // The handler is attached only after StartAsync completes.
        ProtocolHubService.ProtocolChanged += ProtocolHubServiceOnProtocolChanged;

        await base.OnInitializedAsync();
    }

    private async void ProtocolHubServiceOnProtocolChanged(object? sender, ProtocolChangedEventArgs e)
    {
        // Only a Finished change for this page's ProtocolId is acted on; every other message is
        // ignored.
        if (ProtocolId != e.Message.ProtocolId)
        {
            return;
        }

        if (e.Message.Type != ProtocolChangedMessageType.ProtocolPickingCompleted)
        {
            return;
        }

        await _infoDialog!.ShowDialog(string.Format(ProdTaskCommon[ProductionTaskRes.Message_SomeoneCompletedProtocolPicking], e.Message.SenderFullName), () => { });

        // Removes every listed task, checked or not. For example, with loaded ids 5, 6 and 7 and a
        // message listing 5 and 6, only 7 is left. The event is raised by the hub service rather
        // than by the renderer, so the change and the re-render are marshalled through InvokeAsync.
        await InvokeAsync(() =>
        {
            _selectableTasks.RemoveAll(x => e.Message.TaskIds.Contains(x.Task.Id));
            StateHasChanged();
        });
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Waiting for the first render means the @ref fields such as _mainLoader are assigned
            // before the loader is shown.
            await LoadTasksAsync();

        }
    }
    
    private async void OnZebraScan(ScannerObject scannerObject)
    {
        // A read without the prefix shows an error toast. A read with the prefix but no matching
        // Guid is silently ignored, because the Guid comparison is exact.
        if (scannerObject.Data.StartsWith("task-", StringComparison.CurrentCultureIgnoreCase))
        {
            var taskToCheck = _selectableTasks.Find(x => x.Task.Guid == scannerObject.Data);

            if (taskToCheck == null)
            {
                return;
            }

            taskToCheck.IsChecked = true;
            MainLayout.SetPageTitle(string.Format(LocCommon[CommonRes.PageTitle_ProtocolTasks], _selectableTasks.Count(x => x.IsChecked), _selectableTasks.Count), true);

            // TrueForAll returns true on an empty list, so this guard keeps an empty protocol from
            // showing "done". With 3 tasks, the third scan gives 3/3 and switches the class.
            if (_selectableTasks.Count > 0)
            {
                if (_selectableTasks.TrueForAll(x => x.IsChecked))
                {
                    _counterCssClass = "done";
                }
            }

            StateHasChanged();
        }
        else
        {
            ToastService.ShowError(LocCommon[CommonRes.Msg_Error_InvalidScan]);
        }
    }
    
    /// <summary>
    /// Both branches fetch the same list and reset every task to unchecked. The branch with
    /// showLoading false skips the loader and does not call StateHasChanged itself.
    /// </summary>
    private async Task LoadTasksAsync(bool showLoading = true)
    {
        var request = new GetTasksRequest(workerId: _workerId, pageSize: 2000, status: Features.Common.API.Enums.TaskStatus.WaitingForWarehousePicking)
        {
            ProtocolId = ProtocolId,
            StatusEnum = Features.Common.API.Enums.TaskStatus.WaitingForWarehousePicking
        };

        if (showLoading)
        {
            _mainLoader?.ShowLoader();
            _currentTasksResponse = await TaskHttpService.GetAllTasksAsync(request);
            // A null response leaves an empty list, so the counter reads 0/0.
            _selectableTasks = _currentTasksResponse?.Tasks.Select((task, index) => new SelectableTask { Task = task, Index = index, IsChecked = false }).ToList() ?? new();
            _mainLoader?.HideLoader();
            StateHasChanged();
        }
        else
        {
            _currentTasksResponse = await TaskHttpService.GetAllTasksAsync(request);
            _selectableTasks = _currentTasksResponse?.Tasks.Select((task, index) => new SelectableTask { Task = task, Index = index, IsChecked = false }).ToList() ?? new();
        }
        
        MainLayout.SetPageTitle(string.Format(LocCommon[CommonRes.PageTitle_ProtocolTasks], _selectableTasks.Count(x => x.IsChecked), _selectableTasks.Count), true);

        if (_selectableTasks.Count > 0)
        {
            if (_selectableTasks.TrueForAll(x => x.IsChecked))
            {
                _counterCssClass = "done";
            }
        }
    }

    private async Task SubmitPickingAsync()
    {
        _mainLoader?.ShowLoader();

        // The success toast appears before the status request is sent. Navigation to the protocol
        // list happens even when ChangeProtocolStatusAsync reports a failure.
        ToastService.ShowSuccess(ProdTaskCommon[ProductionTaskRes.AllTaskPicked]);
        await ChangeProtocolStatusAsync();
        
        NavigationManager.NavigateTo("/protocols", replace: false);
        _mainLoader?.HideLoader();
    }
    
    private async Task ChangeProtocolStatusAsync()
    {
        var request = new CompleteProtocolPickingRequest
        {
            ProtocolId = ProtocolId,
            TaskIds = _selectableTasks.Where(x => x.IsChecked).Select(x => x.Task.Id).ToList()
        };
        
        var response = await ProtocolHttpService.ChangeProtocolStatusAsync(request);

        if (!response.IsSuccess)
        {
            ToastService.ShowError(LocCommon[CommonRes.Error_ProtocolStatus]);
        }
    }
}

/// <summary>
/// Pairs a loaded task with its position in the load and the picked flag that scanning sets.
/// </summary>
public class SelectableTask
{
    public ProductionTaskDto Task { get; set; }
    public int Index { get; set; }
    public bool IsChecked { get; set; }
}
