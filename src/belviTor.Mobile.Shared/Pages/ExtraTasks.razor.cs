/*
 * Blazor page that shows the signed-in user's task list with extra tasks requested and lets them
 * create new extra tasks. After the first render it hides the layout tooltip, puts the filter in
 * hidden mode, restores the saved scroll position, loads tasks using the filter's request, then
 * loads the extra-task types. The layout's "add" menu item opens a lookup dialog of those types,
 * and choosing one creates a task on the server and appends it to the list held in memory.
 * Completing a task removes it from that list without reloading, and disposal clears the tooltip
 * and the menu.
 */
using Blazored.Toast.Services;

using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System.Security.Claims;

using static MudBlazor.Icons;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Route("/extra-tasks")]
public partial class ExtraTasks : ComponentBase, IDisposable
{
    [Inject] public required IStringLocalizer<CommonRes> LocCommon { get; set; }
    [Inject] public required IStringLocalizer<ProductionTaskRes> LocTask { get; set; }
    [Inject] public required ITaskHttpService TaskHttpService { get; set; }
    [Inject] public required AuthenticationStateProvider AuthStateProvider { get; set; }
    [Inject] public required IJSRuntime JSRuntime { get; set; }
    [Inject] public required IToastService ToastService { get; set; }

    [CascadingParameter] public required MainLayout MainLayout { get; set; }

    /// <summary>
    /// Pairs each loaded task with its zero-based position, rebuilt on every call; before any
    /// response arrives it returns an empty list.
    /// </summary>
    private List<IndexedTask> IndexedTasks() => _currentTasksResponse?.Tasks.Select((task, index) => new IndexedTask
    {
        Task = task,
        Index = index
    }).ToList() ?? [];

    private MainLoader? _mainLoader;
    private YesNoDialog? _yesNoDialog;
    private TasksFilterOptions? filterOptions;
    private LookupInputDialog? _lookupInputDialog;

    private TaskListResponse? _currentTasksResponse;
    private int _workerId;
    private ClaimsPrincipal? _currentUser;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        MainLayout.SetPageTitle(LocCommon[CommonRes.ExtraTask]);

        // The item registered here is removed by ClearMenuItems in Dispose, so the layout only
        // offers it while this page is alive.
        MainLayout.ContextMenuBuilder.AddMenuItem("add", LocTask[ProductionTaskRes.CreateExtraTask], () => { ShowLookupDialog(); });
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthStateProvider.GetAuthenticationStateAsync();
        _currentUser = authState?.User;

        // The claim is used only when present and numeric; otherwise _workerId keeps its default
        // of 0.
        if (int.TryParse(authState?.User.FindFirst("WorkerId")?.Value, out int workerId))
            _workerId = workerId;

        await base.OnInitializedAsync();

    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Component references such as _mainLoader and filterOptions are assigned only after
        // rendering, which is why loading is done here rather than during initialization.
        if (firstRender)
        {
            MainLayout.TooltipManager?.Tooltip.HideTooltip();
            filterOptions?.SetHiddenMode(true);
            await RestoreScrollPositionAsync();
            await LoadTasksAsync(filterOptions?.GetTasksRequest());
            // Types load after tasks, so until this finishes _taskTypes stays empty and the create
            // dialog has nothing to list.
            await LoadExtraTaskTypes();

            StateHasChanged();
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private void ShowLookupDialog()
    {
        _lookupInputDialog?.ShowDialog(LocTask[ProductionTaskRes.CreateExtraTask], _taskTypes, async taskType =>
        {
            await CreateExtraTask(taskType.Id);
        });
    }

    private async Task CreateExtraTask(int taskTypeId)
    {
        try
        {
            _mainLoader?.ShowLoader();

            var createRequest = new CreateExtraTaskRequest
            {
                ExtraTaskTypeId = taskTypeId
            };

            var result = await TaskHttpService.CreateExtraTask(createRequest);

            // On a failed result the loader is hidden and the server's message, or a generic one,
            // is shown; the task list is left as it was.
            if (!result.IsSuccess)
            {
                _mainLoader?.HideLoader();
                ToastService.ShowError(result.ErrorMessage ?? LocCommon[CommonRes.Error_GenericApiMessage]);
                return;
            }

            // Union adds the new task unless an equal element is already present, while the total
            // always rises by one, e.g. total 4 becomes 5.
            _currentTasksResponse = new TaskListResponse(
                    _currentTasksResponse?.Tasks?.Union([result.Value!]) ?? [result.Value!],
                    (_currentTasksResponse?.TotalTaskCount ?? 0) + 1);

            StateHasChanged();
            _mainLoader?.HideLoader();
        }
        catch (Exception)
        {
            _mainLoader?.HideLoader();
            ToastService.ShowError(LocCommon[CommonRes.Error_GenericApiMessage]);
        }
    }

    private List<ExtraTaskTypeDto> _taskTypes = [];

    private async Task LoadExtraTaskTypes()
    {
        var result = await TaskHttpService.GetExtraTaskTypes();
        if (result.IsSuccess)
        {
            // A successful result with a null value leaves the type list empty.
            _taskTypes = result.Value?.ToList() ?? [];
        }
    }

    private async Task LoadTasksAsync(GetTasksRequest request, bool showLoading = true)
    {
        // Forced on every call, so filter changes also request extra tasks.
        request.AdditionalTasks = true;

        // With showLoading false the list is replaced without the loader and without calling
        // StateHasChanged here.
        if (showLoading)
        {
            _mainLoader?.ShowLoader();

            _currentTasksResponse = await TaskHttpService.GetAllTasksAsync(request);

            _mainLoader?.HideLoader();

            StateHasChanged();
        }
        else
            _currentTasksResponse = await TaskHttpService.GetAllTasksAsync(request);
    }

    private async Task OnOptionsFilterChangedAsync(GetTasksRequest request)
    {
        await LoadTasksAsync(request);
    }

    private async Task HandleTaskClickedAsync(ProductionTaskDto task)
    {
        // Only the scroll position is stored, so the next first render of this page can return to
        // it.
        await SaveScrollPositionAsync();
    }

    private async Task HandleTaskCompletedAsync(ProductionTaskDto task)
    {
        try
        {
            // The task is dropped by Id and the total lowered by one locally, e.g. 5 becomes 4;
            // nothing is sent to the server here.
            var updatedTasks = (_currentTasksResponse?.Tasks?.Where(x => x.Id != task.Id)?.ToList()) ?? [];
            _currentTasksResponse = new TaskListResponse(updatedTasks, (_currentTasksResponse?.TotalTaskCount ?? 0) - 1);
            StateHasChanged();
        }
        catch (Exception)
        { }
    }

    private async Task SaveScrollPositionAsync()
    {
        // Calls a page-level JavaScript helper that must be loaded before this runs.
        await JSRuntime.InvokeVoidAsync("scrollHelper.saveScrollPosition");
    }

    private async Task RestoreScrollPositionAsync()
    {
        await JSRuntime.InvokeVoidAsync("scrollHelper.restoreScrollPosition");
    }

    public void Dispose()
    {
        MainLayout.TooltipManager?.Tooltip.HideTooltip();

        MainLayout.ContextMenuBuilder?.ClearMenuItems();
    }
}
