/*
 * Shows a paged list of task groups for the signed-in user, optionally narrowed to one group
 * picked by the route or by a barcode scan. Every load goes through LoadTasksAsync, which stamps
 * the current GroupId onto a filter request, fetches the groups, replaces the list and re-renders.
 * The filter component and the pager are reached through references captured while rendering, so
 * the first load waits for OnAfterRenderAsync, when those references exist. On dispose, the last
 * request and list go into a shared state service, and the next instance restores them instead of
 * fetching again.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Controls;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.StateManagement;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Security.Claims;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Route("/grouped-tasks")]
[Route("/grouped-tasks/{GroupId:int}/{GroupGuid}")]
public sealed class GroupedTasksList : ComponentBase, IDisposable
{
    /// <summary>
    /// Cascaded layout used to hide any open tooltip and set the page title.
    /// </summary>
    [CascadingParameter]
    public required MainLayout MainLayout { get; set; }

    /// <summary>
    /// Non-empty value makes the scan header panel render; cleared by the context menu item and
    /// replaced after a successful scan.
    /// </summary>
    [Parameter]
    public string? GroupGuid { get; set; } = null;

    /// <summary>
    /// Copied into every outgoing request by LoadTasksAsync, so null means no group filter.
    /// </summary>
    [Parameter]
    public int? GroupId { get; set; } = null;

    [Inject] public required IStringLocalizer<CommonRes> LocalizerCommon { get; set; }

    [Inject] public required AuthenticationStateProvider AuthStateProvider { get; set; }

    [Inject] public required ITaskHttpService TaskHttpService { get; set; }

    [Inject] public required ContextMenuBuilder ContextMenuBuilder { get; set; }

    [Inject] public required Blazored.Toast.Services.IToastService ToastService { get; set; }

    [Inject] public required IDWScanner Scanner { get; set; }

    [Inject] public required IJSRuntime JSRuntime { get; set; }

    [Inject] public required GroupedTasksListStateService StateService { get; set; }

    private ClaimsPrincipal? _currentUser;
    /// <summary>
    /// Replaced as a whole on each load, edited in place by HandleCompleteAllAsync, and handed to
    /// the state service on dispose.
    /// </summary>
    private List<GroupTasksDto> _groupedTasks = [];
    private MainLoader? _mainLoader;
    private TasksFilterOptions? filterOptions;
    private Pagination? pagination;
    /// <summary>
    /// Stays 0 when the claim is missing or not an integer.
    /// </summary>
    private int _workerId;
    /// <summary>
    /// Set only by the filter-changed callback; until then children get a fresh request built from
    /// the filter component.
    /// </summary>
    private GetTasksRequest? _currentTasksRequest;

    protected override void OnInitialized()
    {
        base.OnInitialized();

        MainLayout.TooltipManager?.Tooltip.HideTooltip();
        MainLayout.SetPageTitle(LocalizerCommon[CommonRes.GroupedTasks]);
        // The menu item clears both group values and reloads, so the next request carries no
        // GroupId and the header panel disappears.
        ContextMenuBuilder?.AddMenuItem("search_off", LocalizerCommon[CommonRes.ClearGroupHeader], async () =>
        {
            GroupGuid = null;
            GroupId = null;
            await LoadTasksAsync(filterOptions?.GetTasksRequest());
        });
        // Subscription is keyed by the class name; Dispose unsubscribes with the same key.
        Scanner.Subscribe(nameof(GroupedTasksList), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
    }

    protected override async Task OnInitializedAsync()
    {
        var result = await AuthStateProvider.GetAuthenticationStateAsync();
        _currentUser = result?.User;
        if (int.TryParse(result?.User.FindFirst("WorkerId")?.Value, out var workerId))
            _workerId = workerId;

        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // filterOptions is null until the first render captures it, and if it is still null,
        // nothing loads here.
        if (firstRender && filterOptions is not null)
        {
            // A saved request means an earlier instance was disposed, so its list is shown again
            // without a fetch.
            if (StateService.LastTasksRequest is not null)
            {
                await RestoreStateAsync();
            }
            else
            {
                // First time loading
                await LoadTasksAsync(filterOptions.GetTasksRequest());
            }
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private async void OnZebraScan(ScannerObject scannerObject)
    {
        // Only data starting with "task-", ignoring case, is accepted; null data also counts as
        // invalid.
        if (scannerObject.Data?.StartsWith("task-", StringComparison.InvariantCultureIgnoreCase) != true)
        {
            ToastService.ShowError(LocalizerCommon[CommonRes.Msg_Error_InvalidScan]);
            return;
        }

        _mainLoader?.ShowLoader();

        // The whole scanned string is sent as the identifier to look up the group.
        var result = await TaskHttpService.GetGroupDetailsAsync(new GetByGuidRequest(scannerObject.Data!));
        // On failure the current group selection is kept and the loader is hidden before
        // returning.
        if (!result.IsSuccess)
        {
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
            _mainLoader?.HideLoader();
            return;
        }

        // The looked-up group's id and identifier replace any values that came from the route.
        GroupId = result.Value!.Id;
        GroupGuid = result.Value.Identifier;

        await LoadTasksAsync(filterOptions?.GetTasksRequest());
        _mainLoader?.HideLoader();
    }

    private async Task OnOptionsFilterChangedAsync(GetTasksRequest request)
    {
        _currentTasksRequest = request;
        await LoadTasksAsync(request);
    }

    private async Task HandleCompleteAllAsync(GroupChangedEvent groupChanged)
    {
        if (groupChanged.FullyCompleted)
        {
            // A fully completed group is dropped locally without a server call.
            _groupedTasks.Remove(groupChanged.GroupTask);
        }
        else
        {
            // Lokalny update count
            groupChanged.GroupTask.CurrentTasksCount -= groupChanged.Quantity;
            // Example: count 5 with Quantity 2 leaves 3, so only a re-render happens; count 2 with
            // Quantity 2 leaves 0, so the list is reloaded from the server.
            if (groupChanged.GroupTask.CurrentTasksCount <= 0)
            {
                await LoadTasksAsync(filterOptions?.GetTasksRequest());
            }
            else
            {
                StateHasChanged();
            }
        }

        return;
    }

    private async Task HandleTaskAssignedAsync(ProductionTaskDto task)
    {
        await LoadTasksAsync(filterOptions?.GetTasksRequest());
    }

    private async Task LoadTasksAsync(GetTasksRequest request)
    {
        // Overwrites whatever GroupId the request held, so the page's own selection always wins.
        request.GroupId = GroupId;

        _mainLoader?.ShowLoader();

        var result = await TaskHttpService.GetGroupedTasksAsync(request);
        // The list is replaced even on failure; a null Value yields an empty list, so a failed
        // call clears the shown groups.
        _groupedTasks = result.Value?.ToList() ?? [];
        if (!result.IsSuccess)
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);

        _mainLoader?.HideLoader();
        StateHasChanged();
    }

    private async Task OnPreviousPageClickedAsync(Pagination.PaginationMeta meta)
    {
        if(filterOptions is not null)
        {
            // Page size and page number come from the pager's metadata and go into the filter
            // before the request is rebuilt.
            filterOptions.SetPagination(meta.PageSize, meta.CurrentPage);
            await LoadTasksAsync(filterOptions.GetTasksRequest());
            await ScrollToBeginningAsync();
        }
    }

    private async Task OnNextPageClickedAsync(Pagination.PaginationMeta meta)
    {
        if (filterOptions is not null)
        {
            // Same steps as the previous-page handler, with the pager's metadata for the next
            // page.
            filterOptions.SetPagination(meta.PageSize, meta.CurrentPage);
            await LoadTasksAsync(filterOptions.GetTasksRequest());

            await ScrollToBeginningAsync();
        }
    }

    private async Task ScrollToBeginningAsync()
    {
        // Relies on a JavaScript function named scrollHelper.scrollToTop being available on the
        // page.
        await JSRuntime.InvokeVoidAsync("scrollHelper.scrollToTop");
    }

    private void SaveState()
    {
        // Saves the request as the filter currently builds it and the same list instance, not a
        // copy made here.
        StateService.LastTasksRequest = filterOptions?.GetTasksRequest();
        StateService.GroupedTasksResponse = _groupedTasks;
    }

    private async Task RestoreStateAsync()
    {

        // An empty saved list sets the flag passed to the filter along with the saved request.
        var firstLoadData = StateService.GroupedTasksResponse.Count == 0;
        await filterOptions?.SetTasksRequestAsync(StateService.LastTasksRequest!, firstLoadData)!;
        // Moves the pager to the saved page so it matches the restored list.
        pagination?.SetPage(StateService.LastTasksRequest!.Page);
        _groupedTasks = StateService.GroupedTasksResponse;
        StateHasChanged();
    }

    public void Dispose()
    {
        // Saving happens before the menu and scanner are released, so the next visit can restore.
        SaveState();

        ContextMenuBuilder?.ClearMenuItems();
        Scanner.Unsubscribe(nameof(GroupedTasksList));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainLoader>(0);
        // Captures the loader that every load shows and hides.
        builder.AddComponentReferenceCapture(1, loader => _mainLoader = (MainLoader)loader);
        builder.CloseComponent();

        // The header shows the group identifier only while a group is selected.
        if (!string.IsNullOrEmpty(GroupGuid))
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "panel");
            builder.AddAttribute(4, "b-bfl8uryvlb");
            builder.OpenComponent<ScanHeaderPanel>(5);
            builder.AddComponentParameter(6, "Title", GroupGuid);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenComponent<TasksFilterOptions>(7);
        builder.AddComponentParameter(8, "User", _currentUser);
        builder.AddComponentParameter(9, "OnFilterChanged", EventCallback.Factory.Create<GetTasksRequest>(this, OnOptionsFilterChangedAsync));
        // This reference is what every load uses to build its request.
        builder.AddComponentReferenceCapture(10, options => filterOptions = (TasksFilterOptions)options);
        builder.CloseComponent();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "grupedTasks");
        builder.AddAttribute(14, "b-bfl8uryvlb");
        // One GroupedTasks component per group, each keyed for the child by its GroupIdentifier.
        foreach (var groupTask in _groupedTasks)
        {
            builder.OpenComponent<GroupedTasks>(15);
            builder.AddComponentParameter(16, "WorkerId", _workerId);
            // Prefers the request from the last filter change and falls back to one built by the
            // filter component.
            builder.AddComponentParameter(17, "TasksRequest", _currentTasksRequest ?? filterOptions?.GetTasksRequest());
            builder.AddComponentParameter(18, "TaskAssigned", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskAssignedAsync));
            builder.AddComponentParameter(19, "CompleteAllClicked", EventCallback.Factory.Create<GroupChangedEvent>(this, HandleCompleteAllAsync));
            builder.AddComponentParameter(20, "GroupTask", groupTask);
            builder.AddComponentParameter(21, "UniqueId", groupTask.GroupIdentifier);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenComponent<Pagination>(23);
        builder.AddComponentParameter(24, "OnNextPage", EventCallback.Factory.Create<Pagination.PaginationMeta>(this, OnNextPageClickedAsync));
        builder.AddComponentParameter(25, "OnPreviousPage", EventCallback.Factory.Create<Pagination.PaginationMeta>(this, OnPreviousPageClickedAsync));
        // Page size is fixed at 1000 items.
        builder.AddComponentParameter(26, "PageSize", 1000);
        builder.AddComponentReferenceCapture(27, pager => pagination = (Pagination)pager);
        builder.CloseComponent();

        builder.OpenComponent<FloatingButton>(29);
        builder.AddComponentParameter(30, "IconName", "refresh");
        // The refresh button reloads with the filter's current request.
        builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, async () =>
        {
            await LoadTasksAsync(filterOptions?.GetTasksRequest());
        }));
        builder.CloseComponent();
    }
}
