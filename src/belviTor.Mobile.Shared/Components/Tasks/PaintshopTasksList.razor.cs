/*
 * Lists paintshop production tasks grouped by group identifier and color, and lets the worker
 * select them by tapping or by scanning "task-" barcodes, then submits same-color selections to a
 * hanger. Initialization subscribes to the scanner, starts the paintshop hub and reads the
 * worker's claim. After the first render it configures the filter options and performs the first
 * load. Each load replaces the server response and the grouped list derived from it. Selection
 * lives in each DTO's IsSelected flag plus a running counter. Disposal unsubscribes the scanner
 * and stops the hub.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Controls;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.Paintshop.Services;
using belviTor.Mobile.Shared.Features.Tasks.Dtos;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System.Security.Claims;

namespace belviTor.Mobile.Shared.Components.Tasks;

public sealed partial class PaintshopTasksList : ComponentBase, IAsyncDisposable
{
    [CascadingParameter] public required MainLayout MainLayout { get; set; }

    [Inject] public required IStringLocalizer<CommonRes> LocalizerCommon { get; set; }
    [Inject] public required IStringLocalizer<ProductionTaskRes> LocalizerTask { get; set; }

    [Inject] public required AuthenticationStateProvider AuthStateProvider { get; set; }
    [Inject] public required ITaskHttpService TaskHttpService { get; set; }
    [Inject] public required IPaintshopHttpService PaintshopHttpService { get; set; }

    [Inject] public required ContextMenuBuilder ContextMenuBuilder {  get; set; }
    [Inject] public required IToastService ToastService { get; set; }
    [Inject] public required IDWScanner Scanner { get; set; }
    [Inject] public required IJSRuntime JSRuntime { get; set; }

    [Inject] public required IWebSocketPaintshopHubService WebSocketPaintshopService { get; set; }

    private ClaimsPrincipal? _currentUser;
    private MainLoader? _mainLoader;
    private YesNoDialog? _yesNoDialog;
    private TasksFilterOptions? filterOptions;

    /// <summary>
    /// These filter texts are written into every request by LoadTasksAsync, overriding whatever the
    /// request carried; the Clear methods only empty them and trigger no reload themselves.
    /// </summary>
    private string _filteredColor = string.Empty;
    private string _filteredDrawing = string.Empty;
    private string _filteredJob = string.Empty;

    /// <summary>
    /// Rebuilt from scratch on every load, so selection flags set before a reload do not carry over
    /// unless the server returns them.
    /// </summary>
    private List<AggregatedProductionTask<PaintshopParent>> _aggregatedTasks = [];

    /// <summary>
    /// The grouped list is built from this response's own DTO instances, so setting IsSelected on a
    /// task found here also shows in the matching group.
    /// </summary>
    private TaskListResponse? _currentTasksResponse; // dane z serwera
    private Pagination? pagination;

    /// <summary>
    /// Stays 0 when the "WorkerId" claim is missing or is not an integer.
    /// </summary>
    private int _workerId;
    /// <summary>
    /// Shown in the hanging confirmation message; recomputed from the flags on tap selection,
    /// incremented on scan selection and zeroed by reset and by every load.
    /// </summary>
    private int _totalSelectedTasksCount;

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // The component name is the subscription key, and DisposeAsync unsubscribes with the same
        // key.
        Scanner.Subscribe(nameof(PaintshopTasksList), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
    }

    protected override async Task OnInitializedAsync()
    {
        await WebSocketPaintshopService.StartAsync();

        var authState = await AuthStateProvider.GetAuthenticationStateAsync();
        _currentUser = authState?.User;

        if (int.TryParse(authState?.User.FindFirst("WorkerId")?.Value, out int id))
        {
            _workerId = id;
        }

        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs once, and only if filterOptions has been assigned by the first render; otherwise no
        // initial load happens until a filter or page change.
        if (firstRender && filterOptions is not null)
        {
            filterOptions
                .SetHiddenMode(true)
                .ShowAllTasks(true)
                .SetProductionLine("Malarnia")
                .Rebuild();

            await Task.Delay(500);
            await LoadTasksAsync(filterOptions.GetTasksRequest());
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private void HandleTaskSelectionChanged()
    {
        // Counts flagged tasks across all groups; for example, groups with 2 and 1 selected tasks
        // give 3.
        _totalSelectedTasksCount = _aggregatedTasks.Sum(g => g.Tasks.Count(t => t.IsSelected));
        StateHasChanged();
    }

    private List<ProductionTaskDto> GetSelectedTasks()
    {
        return _aggregatedTasks.SelectMany(group => group.Tasks.Where(task => task.IsSelected)).ToList();
    }

    private async Task OnGroupConfirmClickedAsync()
    {
        var selectedTasks = GetSelectedTasks();

        if (selectedTasks.Count == 0)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Error_NoChosenElements]);
            return;
        }

        // Hanging requires one shared color: colors Red, Red pass (one distinct value), while Red,
        // Blue give 2 and are rejected.
        if (selectedTasks.Select(x => x.ColorColor).Distinct().Count() != 1)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Error_NoDistinctColors]);
            return;
        }

        await ShowConfirmationDialog(selectedTasks);
    }

    private async Task ShowConfirmationDialog(List<ProductionTaskDto> tasks)
    {
        // The message shows _totalSelectedTasksCount rather than tasks.Count; choosing No does
        // nothing.
        _yesNoDialog?.ShowDialog(
            string.Format(LocalizerCommon[CommonRes.Msg_SubmitHangingConfirmation], _totalSelectedTasksCount),
            async () => await HandleHangerSubmit(tasks),
            () => { });
    }

    private async Task HandleHangerSubmit(List<ProductionTaskDto> tasks)
    {
        _mainLoader?.ShowLoader();

        // AddToHangerAsync already shows the error toast on failure, so this path only hides the
        // loader and stops.
        if (!await AddToHangerAsync(tasks))
        {
            _mainLoader?.HideLoader();
            return;
        }

        // The reload comes first so the reset clears flags on the fresh groups rather than on the
        // ones being discarded.
        await LoadTasksAsync(filterOptions.GetTasksRequest());
        ResetSelectedTasks();
        await InvokeAsync(StateHasChanged);
        ToastService.ShowSuccess(LocalizerCommon[CommonRes.Msg_AddedToHanger]);
        _mainLoader?.HideLoader();
    }

    private async Task ClearColorFilter()
    {
        _filteredColor = string.Empty;
    }

    private async Task ClearDrawingFilter()
    {
        _filteredDrawing = string.Empty;
    }

    private async Task ClearJobFilter()
    {
        _filteredJob = string.Empty;
    }

    private void ResetSelectedTasks()
    {
        foreach (var group in _aggregatedTasks)
        {
            foreach (var task in group.Tasks)
            {
                task.IsSelected = false; // Resetujemy zaznaczenie
            }
        }
        _totalSelectedTasksCount = 0;
        StateHasChanged();
    }

    private async Task<bool> AddToHangerAsync(List<ProductionTaskDto> tasks)
    {
        // Only the task Ids are sent; the server's error message is preferred over the generic one
        // when the call fails.
        var request = new AddToHangerRequest
        {
            ProductionTaskIds = [.. tasks.Select(x => x.Id)]
        };

        var result = await PaintshopHttpService.AddToHangerAsync(request);

        if (!result.IsSuccess)
        {
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
            _mainLoader?.HideLoader();
            return false;
        }

        return true;
    }

    private async void OnZebraScan(ScannerObject scannerObject)
    {
        // Null data also fails here, because the null-conditional call yields null, which is not
        // true. The prefix check ignores case, and the full scanned text, prefix included, is then
        // compared with task Guids.
        if (scannerObject.Data?.StartsWith("task-", StringComparison.InvariantCultureIgnoreCase) != true)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Msg_Error_InvalidScan]);
            return;
        }

        await HandleTaskScanAsync(scannerObject.Data);
    }

    /// <summary>
    /// Looks the task up in three stages: already selected in the groups, then in the last
    /// response, then on the server.
    /// </summary>
    private async Task HandleTaskScanAsync(string? taskGuid)
    {
        // Najpierw sprawdź w aktualnej liście aggregatedTasks
        if (_aggregatedTasks.SelectMany(g => g.Tasks).Any(t => t.Guid == taskGuid && t.IsSelected))
        {
            // The hub is notified even for an already-selected task, so the scan is still
            // reported.
            await NotifyTaskScannedAsync(taskGuid);
            ToastService.ShowInfo(LocalizerCommon[CommonRes.Info_TaskAlreadySelected]);
            return;
        }

        // Found here means it is on the current page, so the plain selection path can flag this
        // instance directly.
        ProductionTaskDto? task = _currentTasksResponse?.Tasks.FirstOrDefault(t => t.Guid == taskGuid);
        if (task is not null)
        {
            await NotifyTaskScannedAsync(taskGuid);

            await ShowHangTaskConfirmationDialog(task);
            return;
        }

        // Not on the current page: ask the server for this Guid using the current filter request.
        TaskListResponse? specificTaskResponse = await FetchSpecificTaskResponseAsync(taskGuid);

        // Matches only a non-null response whose TotalTaskCount is greater than zero.
        if (specificTaskResponse is {TotalTaskCount: > 0 })
        {
            await NotifyTaskScannedAsync(taskGuid);

            await ShowHangTaskConfirmationDialog(specificTaskResponse.Tasks.First(), externalTask: true);
            StateHasChanged();
        }
        else
        {
            ToastService.ShowError(LocalizerTask[ProductionTaskRes.FilteredTaskNotFoundOnList]);
        }
    }

    private async Task NotifyTaskScannedAsync(string? taskGuid)
    {
        try
        {
            // Hub failures are swallowed so a scan still proceeds to the dialog or error toast.
            await WebSocketPaintshopService.SendTaskScannedAsync(taskGuid);
        }
        catch { }
    }

    private async Task<TaskListResponse?> FetchSpecificTaskResponseAsync(string? taskGuid)
    {
        _mainLoader?.ShowLoader();
        // Built from the current filter options, so paging and filters travel along with TaskGuid.
        GetTasksRequest request = filterOptions?.GetTasksRequest();
        request.TaskGuid = taskGuid;
        TaskListResponse response = await TaskHttpService.GetAllTasksAsync(request);
        _mainLoader?.HideLoader();

        return response;
    }

    private async Task ShowHangTaskConfirmationDialog(ProductionTaskDto task, bool externalTask = false)
    {
        // Format arguments are drawing identifier, job number and color, in that order; the Yes
        // handler picks the external path when the task came from the server lookup.
        _yesNoDialog?.ShowDialog(
            string.Format(LocalizerTask[ProductionTaskRes.Msg_HangTaskConfirmation], task.DrawingIdentifier, task.JobNumber, task.ColorColor),
            () => externalTask ? SelectExternalTaskAsync(task) : SelectTaskAsync(task),
            () => { });
    }

    private async Task SelectTaskAsync(ProductionTaskDto task)
    {
        task.IsSelected = true;
        _totalSelectedTasksCount++;
        await InvokeAsync(StateHasChanged);
    }

    private async Task SelectExternalTaskAsync(ProductionTaskDto task)
    {
        _totalSelectedTasksCount++;
        List<ProductionTaskDto> existingTasks = _aggregatedTasks.SelectMany(group => group.Tasks).ToList();

        // The fetched task is a separate object, so if a task with the same Id is already shown,
        // the flag is set on the displayed instance instead.
        if (existingTasks.Select(x => x.Id).Contains(task.Id))
        {
            existingTasks.FirstOrDefault(x => x.Id == task.Id).IsSelected = true;
        }
        else
        {
            task.IsSelected = true;
            // Otherwise the task gets its own single-task group, marked selected, which lasts
            // until the next load replaces the list.
            _aggregatedTasks.Add(new AggregatedProductionTask<PaintshopParent>
            {
                Parent = new(task.GroupIdentifier, task.ColorColor),
                IsSelected = true,
                Tasks =  [task]
            });
        }

        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Filtr wybrany przez użytkownika uruchamiany jest poprzez kontrolkę TaskOptions.
    /// Skutkiem jest budowanie nowego requestu i doładowanie tasków do wyświetlenia.
    /// </summary>
    /// <param name="request">GetTasksRequest</param>
    private async Task OnOptionsFilterChangedAsync(GetTasksRequest request)
    {
        await LoadTasksAsync(request);
    }

    /// <summary>
    /// Pobiera z serwera zadania produkcyjne na podst. przekazanego requesta. Dane przekształca na nową listę grupującą i wiąże z żądaniem.
    /// </summary>
    /// <param name="request">Parametry żądania</param>
    private async Task LoadTasksAsync(GetTasksRequest request, bool showLoading = true)
    {
        // Filter fields and the counter are applied before the fetch, so the count is zero even if
        // the request fails.
        request.DrawingIdentifier = _filteredDrawing;
        request.JobNumber = _filteredJob;
        request.ColorIdentifier = _filteredColor;
        _totalSelectedTasksCount = 0;

        // Every call in this component uses the default; the other branch fetches and regroups
        // without the loader or a re-render.
        if (showLoading)
        {
            _mainLoader?.ShowLoader();
            _currentTasksResponse = await TaskHttpService.GetAllTasksAsync(request);
            _aggregatedTasks = BuildAggregatedTasks(_currentTasksResponse);
            _mainLoader?.HideLoader();
            StateHasChanged();
        }
        else
        {
            _currentTasksResponse = await TaskHttpService.GetAllTasksAsync(request);
            _aggregatedTasks = BuildAggregatedTasks(_currentTasksResponse);
        }
    }

    private static List<AggregatedProductionTask<PaintshopParent>> BuildAggregatedTasks(TaskListResponse taskListResponse)
    {
        // A null response or one with no tasks yields an empty list, so callers never get null.
        if (taskListResponse is null || !taskListResponse.Tasks.Any())
        {
            return [];
        }

        // Grupowanie i tworzenie grup
        return taskListResponse.Tasks
            .GroupBy(x => new
            {
                x.GroupIdentifier, x.ColorColor
            })
            .Where(g => g.Any())
            .Select(x => new AggregatedProductionTask<PaintshopParent>
            {
                Parent = new(x.Key.GroupIdentifier, x.Key.ColorColor),
                Tasks = [.. x]
            })
        .ToList();
    }

    /// <summary>
    /// The meta carries the target page; pagination is stored on the filter options before the
    /// request is built from them, then the view scrolls to the top.
    /// </summary>
    private async Task OnPreviousPageClickedAsync(Pagination.PaginationMeta meta)
    {
        if (filterOptions is not null)
        {
            filterOptions.SetPagination(meta.PageSize, meta.CurrentPage);
            await LoadTasksAsync(filterOptions.GetTasksRequest());
            await ScrollToBeginningAsync();
        }
    }

    /// <summary>
    /// Same steps as the previous-page handler, with the meta of the next page.
    /// </summary>
    private async Task OnNextPageClickedAsync(Pagination.PaginationMeta meta)
    {
        if (filterOptions is not null)
        {
            filterOptions.SetPagination(meta.PageSize, meta.CurrentPage);
            await LoadTasksAsync(filterOptions.GetTasksRequest());
            await ScrollToBeginningAsync();
        }
    }

    /// <summary>
    /// Calls the scrollHelper.scrollToTop JavaScript function by name.
    /// </summary>
    private async Task ScrollToBeginningAsync() => await JSRuntime.InvokeVoidAsync("scrollHelper.scrollToTop");

    /// <summary>
    /// Clears the context menu, drops the scanner subscription made in OnInitialized and stops the
    /// hub started in OnInitializedAsync.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        ContextMenuBuilder?.ClearMenuItems();
        Scanner.Unsubscribe(nameof(PaintshopTasksList));
        await WebSocketPaintshopService.StopAsync();
    }
}
