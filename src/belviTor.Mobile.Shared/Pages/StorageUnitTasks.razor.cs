/*
 * Shows a chosen storage unit as a tree of child units with their tasks, and lets the worker act
 * on it with the barcode scanner and dialogs. Scanner data starting with "task-" assigns that
 * task, optionally with its group, to the chosen unit. Any other scan is read as a storage unit
 * Guid: the first one becomes the parent, and later ones are moved under that parent. The parent,
 * filter options, last request and Guid are written to StateService before each hierarchy or task
 * load and read back at init, so a revisit resumes the same view. The scanner is subscribed in
 * OnInitialized, state and claims are read in OnInitializedAsync, and the route Guid is loaded
 * only after the first render.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants;
using belviTor.Mobile.Shared.Features.Common.StateManagement;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.StorageUnits.Services;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using belviTor.Mobile.Shared.Components.Common.Controls;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Security.Claims;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/storage-units")]
[Route("/storage-units/{Guid}")]
public sealed partial class StorageUnitTasks : LayoutComponentBase, IDisposable
{
    /// <summary>
    /// Fallback page size, used only when the pagination component is null on first render.
    /// </summary>
    private const int PAGE_SIZE = 100;

    private MainLoader _mainLoader = default!;
    private YesNoDialog _yesNoDialog = default!;
    private ClaimsPrincipal? _currentUser;
    private bool _showTaskReloadButton = true;
    private bool _showTaskUnloadButton = true;
    private bool _showTaskStatusButton = true;
    private bool _showTaskAssignButton = true;
    private TasksFilterOptions _filterOptions = default!;
    private TextInputDialog _textInputDialog = default!;
    /// <summary>
    /// Read on first render for the initial page size and page; when null, the filter gets
    /// PAGE_SIZE and page 1.
    /// </summary>
    private Pagination pagination;
    private GroupTakeDialog _groupTakeDialog = default!;

    /// <summary>
    /// Last filter request, kept from filter changes and pushed back into the filter options by
    /// RestoreState.
    /// </summary>
    private GetTasksRequest? _currentRequestWithFilters;
    /// <summary>
    /// Root of the displayed hierarchy. When null, the next storage unit scan picks the parent, and
    /// unload, shift and hierarchy loads show an error. Each successful hierarchy load replaces it,
    /// and a failed one sets it back to null.
    /// </summary>
    private StorageUnitDto? _parentStorageUnit;

    /// <summary>
    /// Parsed from the "WorkerId" claim; stays 0 when the claim is missing or not an integer, and
    /// is sent with every assign request.
    /// </summary>
    private int _workerId;
    private bool _hasAllTasksViewOnlyPerm;
    private bool _hasAllTasksPerm;
    /// <summary>
    /// Id of the child unit whose tasks are expanded, with 0 meaning none.
    /// ReloadHierarchyAndTasksAsync re-expands this unit after rebuilding the tree.
    /// </summary>
    private int _lastStorageUnitIdTaskLoaded;

    #region "Parameters"
    /// <summary>
    /// Route value; when absent, RestoreState falls back to the Guid saved on the last visit.
    /// </summary>
    [Parameter]
    public string? Guid { get; set; }
    #endregion

    #region "Injected Services"
    [Inject] public required StorageUnitTasksStateService StateService { get; set; }
    [Inject] public required IStringLocalizer<CommonRes> LocalizerCommon { get; set; }
    [Inject] public required IStringLocalizer<ProductionTaskRes> LocalizerTask { get; set; }
    [Inject] public required IDWScanner DWScanner { get; set; }
    [Inject] public required ITaskHttpService TaskHttpService { get; set; }
    [Inject] public required IStorageUnitHttpService StorageUnitHttpService { get; set; }
    [Inject] public required AuthenticationStateProvider AuthStateProvider { get; set; }
    [Inject] public required IToastService ToastService { get; set; }
    [Inject] public required IJSRuntime JSRuntime { get; set; }
    [Inject] public required ContextMenuBuilder ContextMenuBuilder { get; set; }

    [CascadingParameter]
    public required MainLayout MainLayout { get; set; }
    #endregion

    #region "Lifecycle"
    protected override void OnInitialized()
    {
        base.OnInitialized();
        MainLayout.TooltipManager?.Tooltip.HideTooltip();
        MainLayout.SetPageTitle(LocalizerCommon[CommonRes.StorageUnit], true);
        // Registered under the key nameof(StorageUnitTasks); Dispose unsubscribes with the same
        // key, so the two must match.
        DWScanner.Subscribe(nameof(StorageUnitTasks), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
    }

    protected override async Task OnInitializedAsync()
    {
        // Items are added on every init and cleared in Dispose, so they don't pile up across
        // visits.
        ContextMenuBuilder.AddMenuItem("present_to_all", LocalizerCommon[CommonRes.Unload], async () => await HandleUnloadClickAsync());
        ContextMenuBuilder.AddMenuItem("open_with", LocalizerCommon[CommonRes.Shift], async () => await HandleShiftAsync());

        // Runs before the awaited auth call, so the restored filter options and parent are in
        // place for the first render.
        RestoreState();

        var authState = await AuthStateProvider.GetAuthenticationStateAsync();
        _currentUser = authState?.User;

        // A missing claim gives a null value, TryParse returns false, and _workerId keeps 0.
        if (int.TryParse(authState?.User.FindFirst("WorkerId")?.Value, out var workerId))
            _workerId = workerId;

        // Full permission allows acting on all tasks; view-only permission is checked separately
        // to hide action buttons in OnOptionsFilterChangedAsync.
        _hasAllTasksPerm = _currentUser?.IsInRole(Permissions.Mobile_StorageUnit_AllTasks.ToString()) ?? false;
        _hasAllTasksViewOnlyPerm = _currentUser?.IsInRole(Permissions.Mobile_StorageUnit_AllTasks_View.ToString()) ?? false;

        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            //set filter config options on the filter component before first load
            _filterOptions?
                .ToggleShowAllTasksVisibility(_hasAllTasksPerm
                    || (_currentUser?.IsInRole(Permissions.Task_View_All.ToString()) ?? false)
                    || _hasAllTasksViewOnlyPerm)
                .ToggleShowCompletedVisibility(true)
                .ShowCompletedTasksOnly(false)
                .SetPagination(pagination?.PageSize ?? PAGE_SIZE, pagination?.CurrentPage() ?? 1)
                .Rebuild();

            // Skipped when a parent was restored from state, so the restored tree is kept rather
            // than reloaded from the route Guid.
            if (!string.IsNullOrEmpty(Guid) && _parentStorageUnit is null)
                await HandleStorageUnitScanAsync(Guid);

            //Display Tooltip for first use
            MainLayout.TooltipManager?.ShowTooltip("Tooltip_StorageUnits_FirstLaunch",
                LocalizerCommon[CommonRes.Tooltip_StorageUnits_FirstLaunch], TimeSpan.FromSeconds(Tooltip.SHORT_TOOLTIP_DURATION));
        }
    }

    public void Dispose()
    {
        DWScanner.Unsubscribe(nameof(StorageUnitTasks));
        MainLayout.TooltipManager?.Tooltip.HideTooltip();
        ContextMenuBuilder.ClearMenuItems();
    }

    #endregion

    #region "Zebra scanner"
    /// <summary>
    /// Case-insensitive prefix check: "TASK-..." and "task-..." both go to task assignment, and
    /// everything else is sent as a storage unit Guid.
    /// </summary>
    private async void OnZebraScan(ScannerObject scannerObject)
    {
        if (scannerObject.Data.StartsWith("task-", StringComparison.CurrentCultureIgnoreCase))
            await HandleTaskScanAsync(scannerObject);
        else
            await HandleStorageUnitScanAsync(scannerObject.Data);
    }
    #endregion

    #region "StorageUnit"
    /// <summary>
    /// An unknown Guid gives a null unit and an invalid-scan toast. With no parent yet, the scanned
    /// unit becomes the parent. Otherwise the scanned unit is moved under the parent, and the tree
    /// is reloaded on success. The loader is hidden on every path.
    /// </summary>
    private async Task HandleStorageUnitScanAsync(string guid)
    {
        _mainLoader?.ShowLoader();
        var storageUnit = await StorageUnitHttpService.GetStorageUnitDetailsAsync(new GetByGuidRequest(guid));

        if (storageUnit is null)
        {
            _mainLoader?.HideLoader();
            ToastService.ShowError(LocalizerCommon[CommonRes.Msg_Error_InvalidScan]);
            return;
        }

        if (_parentStorageUnit is null)
            await HandleParentStorageUnitScanAsync(storageUnit);
        else if (await ChangeStorageUnitLocationAsync(storageUnit))
        {
            ToastService.ShowSuccess(LocalizerCommon[CommonRes.Msg_StorageUnitLocationChanged]);
            // Only the hierarchy is reloaded here; any expanded task list is not refreshed.
            await LoadStorageUnitsHierarchyAsync(_filterOptions?.GetTasksRequest()!);
        }

        _mainLoader?.HideLoader();
    }

    private async Task HandleParentStorageUnitScanAsync(StorageUnitDto storageUnit)
    {
        // Must be set before the load, because LoadStorageUnitsHierarchyAsync reads its Guid and
        // shows an error when it is null.
        _parentStorageUnit = storageUnit;
        MainLayout.SetPageTitle(storageUnit.Type!.Name!, true);
        await LoadStorageUnitsHierarchyAsync(_filterOptions!.GetTasksRequest()!);
    }

    /// <summary>
    /// Returns false after showing the API error message, or a generic one when none is given; true
    /// means the move succeeded.
    /// </summary>
    private async Task<bool> ChangeStorageUnitLocationAsync(StorageUnitDto storageUnit)
    {
        var request = new ChangeStorageUnitLocationRequest
        {
            StorageUnitGuid = storageUnit.Guid,
            ParentStorageUnitGuid = _parentStorageUnit!.Guid
        };

        var result = await StorageUnitHttpService.ChangeLocationAsync(request);
        if (!result.IsSuccess)
        {
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
            return false;
        }

        return true;
    }
    #endregion

    #region "Task"
    /// <summary>
    /// Needs a chosen parent first. The assign request may come from the group dialog, and null
    /// means the user cancelled, so the method just hides the loader. On success both the tree and
    /// the expanded task list are reloaded.
    /// </summary>
    private async Task HandleTaskScanAsync(ScannerObject scannerObject)
    {
        if (string.IsNullOrEmpty(_parentStorageUnit?.Guid))
        {
            ToastService.ShowError(LocalizerTask[ProductionTaskRes.NoStorageUnitChosenToAssignTaskMessage]);
            StateHasChanged();
            return;
        }

        _mainLoader?.ShowLoader();

        // BuildAssignRequestAsync overwrites paging, TaskGuid and StatusEnum on this request. For
        // that reason the reload after success calls GetTasksRequest again instead of reusing this
        // variable.
        var filterRequest = _filterOptions!.GetTasksRequest()!;
        var assignRequest = await BuildAssignRequestAsync(filterRequest, scannerObject.Data);
        if (assignRequest is null) { _mainLoader?.HideLoader(); return; }

        var result = await AssignTaskToStorageUnitAsync(assignRequest);

        if (result?.IsSuccess == true)
        {
            await ReloadHierarchyAndTasksAsync(_filterOptions!.GetTasksRequest()!);
            ToastService.ShowSuccess(LocalizerTask[ProductionTaskRes.AssignedTaskMessage]);
        }
        else
            ToastService.ShowError(result?.ErrorMessage ?? LocalizerCommon[CommonRes.Msg_Error_InvalidScan]);

        _mainLoader?.HideLoader();
        StateHasChanged();
    }

    /// <summary>
    /// Starts from a single-task request. It then asks for grouped tasks matching the scanned Guid
    /// on one page of 5000 with no status filter. A failed or empty response keeps the single-task
    /// request.
    /// </summary>
    private async Task<AssignTaskToStorageUnitRequest?> BuildAssignRequestAsync(GetTasksRequest tasksRequest, string taskGuid)
    {
        var assignRequest = BuildSingleAssignRequest(taskGuid);
        tasksRequest.PageSize = 5000;
        tasksRequest.Page = 1;
        tasksRequest.TaskGuid = taskGuid;
        tasksRequest.StatusEnum = null;

        var result = await TaskHttpService.GetGroupedTasksAsync(tasksRequest);

        if (!result.IsSuccess || result.Value is null)
            return assignRequest;

        //if there is only one group it is the group where the scanned tasks resides
        //only then it will ask to assign whole group or only parts
        if (result.Value.Count() == 1)
        {
            var group = result.Value.First();

            if (_groupTakeDialog is not null)
            {
                // A null result means the user cancelled, and the caller aborts on the null
                // request this produces.
                var groupTakeResult = await _groupTakeDialog.ShowDialogAsync(group);
                if (groupTakeResult is not null)
                    assignRequest = BuildGroupAssignRequest(groupTakeResult, taskGuid, group.GroupId);
                else
                    assignRequest = null; //user cancel dialog
            }
        }

        return assignRequest;
    }

    /// <summary>
    /// Sends the current filter request with its status cleared so the group is resolved under the
    /// same filters. For example, Quantity 3 with TakeWholeGroup false sends TasksCount 3, and
    /// TakeWholeGroup true sends null.
    /// </summary>
    private AssignTaskToStorageUnitRequest BuildGroupAssignRequest(GroupTakeDialog.GroupTakeResult groupTakeResult, string taskGuid, int groupId)
    {
        var tasksRequest = _filterOptions?.GetTasksRequest()!;
        tasksRequest.StatusEnum = null;
        return new AssignTaskToStorageUnitRequest
        {
            TaskGuid = taskGuid,
            StorageUnitGuid = _parentStorageUnit?.Guid,
            WorkerId = _workerId,
            AssignGroup = true,
            GroupId = groupId,
            //null means whole group
            TasksCount = groupTakeResult.TakeWholeGroup ? null : groupTakeResult.Quantity,
            TasksRequest = tasksRequest
        };
    }

    private AssignTaskToStorageUnitRequest BuildSingleAssignRequest(string taskGuid) =>
        new()
        {
            TaskGuid = taskGuid,
            StorageUnitGuid = _parentStorageUnit?.Guid,
            WorkerId = _workerId,
            AssignGroup = false
        };

    private async Task<Result?> AssignTaskToStorageUnitAsync(AssignTaskToStorageUnitRequest request) =>
        await TaskHttpService.AssignTaskToStorageUnitAsync(request);

    #endregion

    #region "Unload Storage Unit"
    /// <summary>
    /// Only asks for confirmation. The yes callback does the unload, and the no callback does
    /// nothing.
    /// </summary>
    private async Task HandleUnloadClickAsync()
    {
        _yesNoDialog?.ShowDialog(LocalizerCommon[CommonRes.Msg_UnloadStorageUnitConfirmation],
            async () => await UnloadStorageUnitAsync(),
            () => { });
    }

    /// <summary>
    /// Needs a chosen parent. After a successful unload it re-reads the parent by its Guid with the
    /// details call and stores whatever that call returns.
    /// </summary>
    private async Task UnloadStorageUnitAsync()
    {
        if (_parentStorageUnit is null)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Msg_NoStorageUnitChosen]);
            return;
        }

        var request = new GetByGuidRequest(_parentStorageUnit.Guid);
        var result = await StorageUnitHttpService.UnloadStorageUnitAsync(request);

        if (!result.IsSuccess)
        {
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
            return;
        }

        ToastService.ShowSuccess(LocalizerCommon[CommonRes.Msg_StorageUnitUnloaded]);
        _parentStorageUnit = await StorageUnitHttpService.GetStorageUnitDetailsAsync(new GetByGuidRequest(_parentStorageUnit?.Guid!));
    }
    #endregion

    #region "tasks" events

    /// <summary>
    /// Reloads first, then sets the button flags from the request. With no WorkerId, view-only
    /// without full permission hides all four buttons, and full permission shows only assign and
    /// unload. With neither permission, the flags keep their previous values. With a WorkerId, all
    /// four are shown.
    /// </summary>
    private async Task OnOptionsFilterChangedAsync(GetTasksRequest request)
    {
        _currentRequestWithFilters = request;
        await ReloadHierarchyAndTasksAsync(request);

        if (request.WorkerId is null)
        {
            if (_hasAllTasksViewOnlyPerm && !_hasAllTasksPerm)
            {
                _showTaskAssignButton = false;
                _showTaskReloadButton = false;
                _showTaskStatusButton = false;
                _showTaskUnloadButton = false;
            }

            if (_hasAllTasksPerm)
            {
                _showTaskAssignButton = true;
                _showTaskReloadButton = false;
                _showTaskStatusButton = false;
                _showTaskUnloadButton = true;
            }
        }
        else
        {
            _showTaskAssignButton = true;
            _showTaskReloadButton = true;
            _showTaskStatusButton = true;
            _showTaskUnloadButton = true;
        }

        // Routed through InvokeAsync so the re-render runs on the renderer's dispatcher after the
        // awaited calls.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Clears the remembered id and saves it before touching the tree, so later reloads don't
    /// re-expand this unit. The node's task list is then emptied, not removed.
    /// </summary>
    private void HideStorageUnitTasks(int storageUnitId)
    {
        _lastStorageUnitIdTaskLoaded = 0;
        SaveState();
        var storageUnit = FindStorageUnitById(_parentStorageUnit, storageUnitId);
        if (storageUnit is null) return;

        storageUnit.Tasks = new List<ProductionTaskDto>();
        StateHasChanged();
    }

    /// <summary>
    /// Id 0 is the "none" value and is ignored. The id is recorded and saved before the call so
    /// reloads re-expand the same unit. The node is looked up only after the fetch, in whatever
    /// tree is current then. If it is gone, the tasks are dropped; if Tasks is null, the node gets
    /// an empty list.
    /// </summary>
    private async Task LoadStorageUnitTasksAsync(int storageUnitId, GetTasksRequest request)
    {
        if (storageUnitId == 0)
            return;

        _lastStorageUnitIdTaskLoaded = storageUnitId;
        SaveState();
        // Changes the caller's request object to restrict it to this unit.
        request.StorageUnitId = storageUnitId;
        _mainLoader?.ShowLoader();

        var tasks = await TaskHttpService.GetAllTasksAsync(request);

        var storageUnit = FindStorageUnitById(_parentStorageUnit, storageUnitId);
        if (storageUnit is null) { _mainLoader?.HideLoader(); return; }

        storageUnit.Tasks = tasks.Tasks?.ToList() ?? new();

        _mainLoader?.HideLoader();

        StateHasChanged();
    }
    #endregion

    #region "Fab"
    private async Task HandleRefreshClick()
    {
        GetTasksRequest request = _filterOptions.GetTasksRequest()!;
        await ReloadHierarchyAndTasksAsync(request);
    }
    #endregion

    #region "Storage Units and Tasks Loading"
    /// <summary>
    /// The hierarchy must load first, because it replaces _parentStorageUnit with a new tree. Tasks
    /// loaded before that would hang on nodes of the discarded tree.
    /// </summary>
    private async Task ReloadHierarchyAndTasksAsync(GetTasksRequest request)
    {
        await LoadStorageUnitsHierarchyAsync(request);

        if (_lastStorageUnitIdTaskLoaded != 0)
            await LoadStorageUnitTasksAsync(_lastStorageUnitIdTaskLoaded, request);
    }

    /// <summary>
    /// Saves state first, even when no parent is chosen. It then limits the request to the parent's
    /// Guid and replaces the whole tree with the response.
    /// </summary>
    private async Task LoadStorageUnitsHierarchyAsync(GetTasksRequest request)
    {
        SaveState();

        if (_parentStorageUnit is null)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Msg_NoStorageUnitChosen]);
            return;
        }

        request.StorageUnitGuid = _parentStorageUnit.Guid;

        _mainLoader?.ShowLoader();

        var result = await StorageUnitHttpService.GetWithTasksAsync(request);

        if (!result.IsSuccess)
        {
            // Clearing the parent makes the next storage unit scan choose a new parent instead of
            // moving a unit.
            _parentStorageUnit = null;
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
            _mainLoader?.HideLoader();
            return;
        }

        _parentStorageUnit = result.Value;
        _mainLoader?.HideLoader();

        StateHasChanged();
    }

    /// <summary>
    /// Depth-first, pre-order search that returns the first match. For example, with root 1 having
    /// children 2 (which has child 5) and 3, searching 5 checks 1, then 2, then finds 5 before
    /// reaching 3.
    /// </summary>
    private static StorageUnitDto? FindStorageUnitById(StorageUnitDto? root, int storageUnitId)
    {
        if (root is null) return null;
        if (root.Id == storageUnitId) return root;

        if (root.Children is null) return null;

        foreach (var child in root.Children)
        {
            var found = FindStorageUnitById(child, storageUnitId);
            if (found is not null) return found;
        }

        return null;
    }
    #endregion

    #region "Save State"
    /// <summary>
    /// Stores the current objects in StateService, including the filter options object itself, for
    /// RestoreState to hand back on the next init.
    /// </summary>
    private void SaveState()
    {
        StateService.ParentStorageUnit = _parentStorageUnit;
        StateService.LastTasksRequest = _filterOptions?.GetTasksRequest();
        StateService.LastGuid = Guid;
        StateService.FilterOptions = _filterOptions;
    }

    private void RestoreState()
    {
        _filterOptions = StateService.FilterOptions;
        _parentStorageUnit = StateService.ParentStorageUnit;
        _currentRequestWithFilters = StateService.LastTasksRequest;
        // refresh: false restores the filter values without triggering a load from the filter
        // component.
        _filterOptions?.SetTasksRequestAsync(_currentRequestWithFilters, refresh: false);
        // ??= keeps a route Guid when one was given and uses the saved one only when the route has
        // none.
        Guid ??= StateService.LastGuid;
    }
    #endregion

    #region "Scroll"
    private async Task ScrollToBeginningAsync()
    {
        // Calls a global JavaScript function by the name "scrollHelper.scrollToTop".
        await JSRuntime.InvokeVoidAsync("scrollHelper.scrollToTop");
    }
    #endregion

    #region "Storage Unit Tasks Component Events"
    /// <summary>
    /// The assigned task itself is not used; the whole tree and the expanded task list are
    /// reloaded.
    /// </summary>
    private async Task HandleTaskAssignedAsync(ProductionTaskDto task)
    {
        await ReloadHierarchyAndTasksAsync(_filterOptions?.GetTasksRequest()!);
    }

    private async Task HandleLoadTasksClickedAsync(int storageUnitId)
    {
        await LoadStorageUnitTasksAsync(storageUnitId, _filterOptions!.GetTasksRequest()!);
    }

    private void HandleHideTasksClicked(int storageUnitId)
    {
        HideStorageUnitTasks(storageUnitId);
    }
    #endregion

    #region "Shift"
    /// <summary>
    /// The entered text is passed on as the target storage unit Guid.
    /// </summary>
    private async Task HandleShiftAsync()
    {
        _textInputDialog?.ShowDialog(
            LocalizerCommon[CommonRes.ShiftTitle],
            async (input) => await ShiftStorageUnitContentAsync(input)
        );
    }


    /// <summary>
    /// Applies the page metadata to the filter, reloads with the new page, then scrolls to the top;
    /// with no filter options nothing happens.
    /// </summary>
    private async Task OnPreviousPageClickedAsync(Pagination.PaginationMeta meta)
    {
        if (_filterOptions != null)
        {
            _filterOptions.SetPagination(meta.PageSize, meta.CurrentPage);
            await ReloadHierarchyAndTasksAsync(_filterOptions?.GetTasksRequest()!);
            await ScrollToBeginningAsync();
        }
    }

    /// <summary>
    /// Same steps as the previous-page handler; only the metadata it receives differs.
    /// </summary>
    private async Task OnNextPageClickedAsync(Pagination.PaginationMeta meta)
    {
        if (_filterOptions != null)
        {
            _filterOptions.SetPagination(meta.PageSize, meta.CurrentPage);
            await ReloadHierarchyAndTasksAsync(_filterOptions?.GetTasksRequest()!);
            await ScrollToBeginningAsync();
        }
    }

    /// <summary>
    /// Moves the parent's content to the unit whose Guid was typed in, with no check on the input
    /// here. The boolean result is returned to the dialog callback: false on no parent or an API
    /// error, true after a successful shift and reload.
    /// </summary>
    private async Task<bool> ShiftStorageUnitContentAsync(string input)
    {
        if (_parentStorageUnit == null)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Msg_NoStorageUnitChosen]);
            return false;
        }

        _mainLoader?.ShowLoader();

        var request = new ShiftStorageUnitContentRequest
        {
            StorageUnitGuid = _parentStorageUnit.Guid,
            TargetStorageUnitGuid = input
        };

        var result = await StorageUnitHttpService.ShiftStorageUnitContentAsync(request);

        if (result.IsSuccess)
        {
            // Hidden before the reload, which shows and hides the loader on its own.
            _mainLoader?.HideLoader();

            ToastService.ShowSuccess(LocalizerCommon[CommonRes.Msg_StorageUnitShifted]);
            await ReloadHierarchyAndTasksAsync(_filterOptions?.GetTasksRequest()!);

            return true;
        }

        ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
        _mainLoader?.HideLoader();
        return false;
    }

    #endregion

}
