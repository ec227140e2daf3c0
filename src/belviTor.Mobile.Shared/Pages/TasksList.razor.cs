/*
 * Implements an authorized Blazor page that lists production tasks, either for the signed-in
 * worker or for one machine, chosen by the Type route segment, with an optional scanned code in
 * the second segment. Tasks are fetched through TaskHttpService with the request built by the
 * TasksFilterOptions child. The result is held in _currentTasksResponse, which the virtualized
 * list, the pagination and the refresh button all read from. Hardware scans and server-pushed task
 * changes arrive as events once OnInitialized and OnInitializedAsync subscribe, and Dispose
 * removes both handlers. On leaving, the page copies its responses and last request into
 * TasksListStateService, so the first render can restore them when the same Type is opened again.
 */
using belviTor.Mobile.Shared.Components.Common.Controls;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Constants;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.Common.StateManagement;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.Machines.Services;
using belviTor.Mobile.Shared.Features.Tasks.Dtos;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using belviTor.Mobile.Shared.Pages;
using belviTor.Mobile.Localization.Resources;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Security.Claims;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Pages
{
    /// <summary>
    /// Two routes share the page: the int segment binds to Type as a PanelItemType, and the
    /// optional second segment binds to Guid. On first render, OnAfterRenderAsync checks Guid for a
    /// task- or mach- prefix.
    /// </summary>
    [Authorize]
    [Route("/production-tasks/{Type:int}")]
    [Route("/production-tasks/{Type:int}/{Guid}")]
    public sealed class TasksList : ComponentBase, IDisposable
    {
        /// <summary>
        /// Passed to the Pagination component and used for the fallback request in
        /// HandleMachineScanAsync. BuildAssignRequestAsync overrides the page size with 5000 for
        /// its one-off group lookup.
        /// </summary>
        private const int PAGE_SIZE = 500;
        private MainLoader? _mainLoader;
        private YesNoDialog? _yesNoDialog;
        private GroupTakeDialog? _groupTakeDialog;
        /// <summary>
        /// The list on screen. The code here reassigns it to a new or restored TaskListResponse
        /// rather than editing its Tasks in place.
        /// </summary>
        private TaskListResponse? _currentTasksResponse;
        /// <summary>
        /// Holds the full list while a single scanned task is shown, so HandleTaskScanAsync can
        /// search it again and RestoreTaskResponseFromHistory can bring it back once that task
        /// completes.
        /// </summary>
        private TaskListResponse? _savedResponse;
        /// <summary>
        /// Set by a mach- scan or by state restore. AssignTaskToMachineAsync needs it, and its Name
        /// decides whether the header panel is rendered.
        /// </summary>
        private MachineDto? _currentMachineResponse;
        /// <summary>
        /// filterOptions and pagination are captured from rendered children in BuildRenderTree, so
        /// they stay null until the first render completes; only code running after it, such as
        /// OnAfterRenderAsync, can rely on them.
        /// </summary>
        private TasksFilterOptions? filterOptions;
        private Pagination pagination = null!;
        /// <summary>
        /// Captured from the rendered toast component; OnTaskChanged ignores notifications while it
        /// is still null.
        /// </summary>
        public TaskChangedToast? _taskChangedToast;

        [Parameter] public PanelItemType Type { get; set; }
        [Parameter] public string? Guid { get; set; }
        [Inject] public required IStringLocalizer<CommonRes> LocCommon { get; set; }
        [Inject] public required IStringLocalizer<ProductionTaskRes> LocProdTask { get; set; }
        [Inject] public required IDWScanner DWScanner { get; set; }
        [Inject] public required ITaskHttpService TaskHttpService { get; set; }
        [Inject] public required IMachinesHttpService MachinesHttpService { get; set; }
        [Inject] public required AuthenticationStateProvider AuthStateProvider { get; set; }
        [Inject] public required IToastService ToastService { get; set; }
        [Inject] public required TasksListStateService State { get; set; }
        [Inject] public required IJSRuntime JSRuntime { get; set; }
        [Inject] public required IWebSocketService WebSocketService { get; set; }
        [CascadingParameter] public required MainLayout MainLayout { get; set; }

        /// <summary>
        /// Pairs each task with its zero-based position so a row can show its number.
        /// BuildRenderTree calls this on every render, so the list is rebuilt each time. With no
        /// response it yields an empty list and the Virtualize shows nothing.
        /// </summary>
        private List<IndexedTask> IndexedTasks() =>
            _currentTasksResponse?.Tasks.Select((task, index) => new IndexedTask
            {
                Task = task,
                Index = index
            }).ToList() ?? [];

        /// <summary>
        /// Stays 0 when the WorkerId claim is missing or not an integer. It is used to match
        /// message recipients, for the fallback request and for each task row.
        /// </summary>
        private int _workerId = 0;
        private ClaimsPrincipal? _currentUser;

        /// <summary>
        /// Saves state first, while the fields still hold the page's data. It then unsubscribes
        /// from the scanner with the same key used to subscribe, and removes the websocket handler
        /// so later events no longer reach this instance.
        /// </summary>
        public void Dispose()
        {
            SaveState();
            DWScanner.Unsubscribe(nameof(TasksList));
            WebSocketService.TaskChanged -= OnTaskChanged;
            MainLayout.TooltipManager?.Tooltip.HideTooltip();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Any Type other than Machine or Basic gets an empty title.
            var titleText = Type switch
            {
                PanelItemType.Machine => LocCommon[CommonRes.Scan_Machine],
                PanelItemType.Basic => LocCommon[CommonRes.TasksList],
                _ => string.Empty
            };
            MainLayout.SetPageTitle(titleText);

            // The subscription key is the class name, the same key Dispose uses to unsubscribe.
            // The callback is created with this component as its receiver.
            DWScanner.Subscribe(nameof(TasksList), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));
        }

        protected override async Task OnInitializedAsync()
        {
            // Pobieramy aktualny stan uwierzytelnienia
            var authState = await AuthStateProvider.GetAuthenticationStateAsync();
            _currentUser = authState?.User;
            // The claim value is parsed as an integer; a failed parse leaves _workerId at its
            // default of 0.
            if (int.TryParse(authState?.User.FindFirst("WorkerId")?.Value, out int workerId))
            {
                _workerId = workerId;
            }

            // Subscribing after the auth lookup means _workerId is already set when the first
            // notification is checked against its recipients.
            WebSocketService.TaskChanged += OnTaskChanged;

            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This runs only on the first render, once the child references exist. The Guid route
            // value then picks the start-up action. A task- code on a Basic page narrows the list
            // to that task. A mach- code on a Machine page loads the machine and its tasks. A
            // Basic page with no code loads the filter's current request, and a Machine page
            // without a mach- code loads nothing here.
            if (firstRender)
            {
                if (Type == PanelItemType.Basic && Guid?.StartsWith("task-", StringComparison.CurrentCultureIgnoreCase) == true)
                    await HandleTaskScanAsync(Guid);

                else if (Type == PanelItemType.Machine && Guid?.StartsWith("mach-", StringComparison.CurrentCultureIgnoreCase) == true)
                    await HandleMachineScanAsync(Guid);
                else if (Type == PanelItemType.Basic) await LoadTasksAsync(filterOptions?.GetTasksRequest(), true);

                // When the saved Type matches, the restored response replaces whatever the route
                // action loaded. The tutorial tooltip and the saved scroll offset are applied
                // after that.
                await RestoreStateAsync();
                ShowInitialTooltip();
                await RestoreScrollPositionAsync();
                StateHasChanged();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// The websocket service may raise this off the renderer's context, so the work is
        /// marshalled through InvokeAsync. A message counts only when the toast exists and its
        /// recipients include this worker. If the changed task is on screen, it is dropped and the
        /// total lowered by one; for example, 12 shown tasks with a total of 40 become 11 with a
        /// total of 39.
        /// </summary>
        private async void OnTaskChanged(object? sender, TaskChangedEventArgs e)
        {
            await InvokeAsync(async () =>
            {
                if (_taskChangedToast != null && e.Message.Recipients.Contains(_workerId))
                {
                    await _taskChangedToast.Show(e.Message.Message);
                    if (_currentTasksResponse?.Tasks.Select(x => x.Id).Contains(e.Message.TaskId) == true)
                    {
                        var refreshedTasksListForm = _currentTasksResponse?.Tasks.Where(x => x.Id != e.Message.TaskId).ToList() ?? [];
                        _currentTasksResponse = new TaskListResponse(refreshedTasksListForm, _currentTasksResponse!.TotalTaskCount - 1);
                        StateHasChanged();
                    }
                }
            });
        }

        /// <summary>
        /// Machine pages show the machines tutorial tooltip and return early; every other Type
        /// shows the tasks-list one. The string keys identify which tutorial is shown.
        /// </summary>
        private void ShowInitialTooltip()
        {
            if (Type == PanelItemType.Machine)
            {
                MainLayout.TooltipManager?.ShowTutorialTooltip("Tooltip_Machines_FirstLaunch", LocCommon[CommonRes.Tooltip_Machines_FirstLaunch], TimeSpan.FromSeconds(Tooltip.DEFAULT_TOOLTIP_DURATION));
                return;
            }
            MainLayout.TooltipManager?.ShowTutorialTooltip("Tooltip_TasksList_FirstLaunch", LocCommon[CommonRes.Tooltip_TasksList_FirstLaunch], TimeSpan.FromSeconds(Tooltip.DEFAULT_TOOLTIP_DURATION));
        }

        /// <summary>
        /// A mach- code is handled on every page Type. A task- code narrows the list on a Basic
        /// page, or on a Machine page asks for confirmation before assigning that task to the
        /// loaded machine. Any other data, or a task- code on another Type, shows an invalid-scan
        /// error. Prefixes are compared case-insensitively.
        /// </summary>
        private async void OnZebraScan(ScannerObject scannerObject)
        {
            // Jeżeli zostanie zeskanowany kod maszyny (prefiks "mach-")
            if (scannerObject.Data.StartsWith("mach-", StringComparison.CurrentCultureIgnoreCase))
            {
                await HandleMachineScanAsync(scannerObject.Data);
            }
            else if (Type == PanelItemType.Basic && scannerObject.Data.StartsWith("task-", StringComparison.CurrentCultureIgnoreCase))
            {
                await HandleTaskScanAsync(scannerObject.Data);
            }
            else if (Type == PanelItemType.Machine && scannerObject.Data.StartsWith("task-", StringComparison.CurrentCultureIgnoreCase))
            {
                // Przy skanowaniu zadania, gdy aktywnym kontekście jest lista zadań dla maszyny,
                // wykonujemy przypisanie zadania do maszyny.
                _yesNoDialog?.ShowDialog(LocProdTask[ProductionTaskRes.AssignTaskToMachine_Question], async () =>
                {
                    await AssignTaskToMachineAsync(scannerObject.Data);
                }, () => { });
            }
            else
            {
                ToastService.ShowError(LocCommon[CommonRes.Msg_Error_InvalidScan]);
            }
        }

        /// <summary>
        /// Starts from a single-task request and upgrades it to a group request when the server
        /// reports exactly one group for the task. The caller's request is overwritten to fetch up
        /// to 5000 items on page 1, filtered only by task, with no machine or status filter. A
        /// failed lookup, zero or several groups, or an uncaptured dialog all keep the single
        /// request. Cancelling the dialog returns null, which the caller treats as an abort.
        /// </summary>
        private async Task<AssignTaskToMachineRequest?> BuildAssignRequestAsync(GetTasksRequest tasksRequest, string taskGuid)
        {
            var assignRequest = BuildSingleAssignRequest(taskGuid);
            tasksRequest.PageSize = 5000;
            tasksRequest.Page = 1;
            tasksRequest.TaskGuid = taskGuid;
            tasksRequest.MachineGuid = null;
            tasksRequest.StatusEnum = null;

            var result = await TaskHttpService.GetGroupedTasksAsync(tasksRequest);
            if (!result.IsSuccess || result.Value == null)
            {
                return assignRequest;
            }

            if (result.Value.Count() == 1)
            {
                var group = result.Value.First(); // To jest obiekt GroupTasksDto
                                                  // Wyświetlamy dialog porcjowania i oczekujemy decyzji od użytkownika.
                if (_groupTakeDialog != null)
                {
                    // Execution waits here until the user confirms or cancels the portioning
                    // dialog for this group.
                    var dialogResult = await _groupTakeDialog.ShowDialogAsync(group);
                    if (dialogResult is not null)
                    {
                        assignRequest = BuildGroupAssignRequest(dialogResult, taskGuid, group.GroupId);
                    }
                    else // Użytkownik anulował porcjowanie
                    {
                        assignRequest = null;
                    }
                }
            }

            return assignRequest;
        }

        /// <summary>
        /// A null TasksCount means the whole group; otherwise the chosen quantity is sent, so
        /// taking 3 of a group of 10 sends 3. The filter's current request is attached with its
        /// machine and status filters cleared. Both filterOptions and _currentMachineResponse must
        /// already be set.
        /// </summary>
        private AssignTaskToMachineRequest BuildGroupAssignRequest(GroupTakeDialog.GroupTakeResult groupTakeResult, string taskGuid, int groupId)
        {
            // Tworzymy request do przypisania całej grupy (z procesu)
            var tasksRequest = filterOptions!.GetTasksRequest();
            tasksRequest.MachineGuid = null;
            tasksRequest.StatusEnum = null;
            return new AssignTaskToMachineRequest
            {
                TaskGuid = taskGuid,
                MachineGuid = _currentMachineResponse!.Guid,
                AssignGroup = true,
                GroupId = groupId,
                TasksCount = groupTakeResult.TakeWholeGroup ? null : groupTakeResult.Quantity,
                TasksRequest = tasksRequest
            };
        }

        /// <summary>
        /// MachineGuid may be null here, but AssignTaskToMachineAsync rejects a missing machine
        /// before building this.
        /// </summary>
        private AssignTaskToMachineRequest BuildSingleAssignRequest(string taskGuid) => new()
        {
            TaskGuid = taskGuid,
            MachineGuid = _currentMachineResponse?.Guid,
            AssignGroup = false,
        };

        /// <summary>
        /// Nothing happens when the list already shows only the scanned task. The id is the part
        /// after the first hyphen, so task-42 is compared as 42. Otherwise the task is looked up
        /// locally. A hit narrows the view to that one task with a total of 1; a miss asks the
        /// server.
        /// </summary>
        private async Task HandleTaskScanAsync(string taskGuid)
        {
            if (_currentTasksResponse?.TotalTaskCount == 1 &&
                _currentTasksResponse.Tasks
                    .Select(t => t.Id)
                    .FirstOrDefault() == int.Parse(taskGuid.Split('-')[1]))
                return;

            // In single-task view the current list holds one item, so the search goes to the saved
            // full list instead.
            var context = _currentTasksResponse?.TotalTaskCount == 1 ? _savedResponse : _currentTasksResponse;
            var task = context?.Tasks.FirstOrDefault(t => t.Guid == taskGuid);

            if (task != null)
            {
                // The existing saved list is kept when already in single-task view, so scanning
                // one task after another never replaces the full list with a one-item list.
                _savedResponse = _currentTasksResponse?.TotalTaskCount == 1 ? _savedResponse : _currentTasksResponse;

                _currentTasksResponse = new TaskListResponse(new[] { task }, 1);
            }
            else
            {
                // A server result replaces the view without touching _savedResponse. A null result
                // or a total of 0 shows a not-found error.
                var taskFound = await FetchSpecificTaskResponseAsync(taskGuid);
                if (taskFound != null && taskFound.TotalTaskCount > 0)
                {
                    _currentTasksResponse = taskFound;
                    StateHasChanged();
                }
                else
                    ToastService.ShowError(LocProdTask[ProductionTaskRes.FilteredTaskNotFoundOnList]);
            }
        }

        /// <summary>
        /// Uses the filter's request with the scanned machine, or, when the filter is not rendered
        /// yet, a new request for this worker with NotStarted status. The filter is updated so
        /// later reloads keep the machine, and the tasks and the machine load in parallel behind
        /// one loader.
        /// </summary>
        private async Task HandleMachineScanAsync(string guid)
        {
            var tasksRequest = filterOptions?.GetTasksRequest()
                               ?? new GetTasksRequest(_workerId, PAGE_SIZE, TaskStatus.NotStarted, guid);
            tasksRequest.MachineGuid = guid;
            filterOptions?.SetTasksRequestAsync(tasksRequest);

            var machineRequest = new GetByGuidRequest(guid);
            await LoadDataConcurrentlyAsync(() => LoadTasksAsync(tasksRequest), () => LoadMachineAsync(machineRequest));
        }

        /// <summary>
        /// Sets TaskGuid on the filter's request only for this server call and clears it
        /// afterwards, so later loads built from the filter are not limited to this one task.
        /// </summary>
        private async Task<TaskListResponse?> FetchSpecificTaskResponseAsync(string taskGuid)
        {
            _mainLoader?.ShowLoader();
            var request = filterOptions?.GetTasksRequest();
            request.TaskGuid = taskGuid;
            filterOptions?.SetTasksRequestAsync(request);
            var taskResponse = await TaskHttpService.GetAllTasksAsync(request!);
            _mainLoader?.HideLoader();
            request.TaskGuid = null;
            filterOptions?.SetTasksRequestAsync(request);
            return taskResponse;
        }

        /// <summary>
        /// Requires a machine loaded by an earlier mach- scan. The loader is hidden on every exit
        /// after it is shown, including when the group dialog is cancelled. After a successful
        /// assignment the list is reloaded from the filter.
        /// </summary>
        private async Task AssignTaskToMachineAsync(string taskGuid)
        {
            if (_currentMachineResponse == null)
            {
                ToastService.ShowError(LocProdTask[ProductionTaskRes.AssignTaskToMachine_NoMachine]);
                return;
            }
            _mainLoader?.ShowLoader();

            // BuildAssignRequestAsync rewrites this request for its group lookup, so it is not
            // reused for the reload below.
            var tasksRequest = filterOptions.GetTasksRequest();
            tasksRequest.MachineGuid = null;
            var assignRequest = await BuildAssignRequestAsync(tasksRequest, taskGuid);
            if (assignRequest == null)
            {
                _mainLoader?.HideLoader();
                return;
            }
            var result = await TaskHttpService.AssignTaskToMachineAsync(assignRequest);
            if (result.IsSuccess)
            {
                ToastService.ShowSuccess(LocProdTask[ProductionTaskRes.AssignedTaskToMachineMessage]);
                await LoadTasksAsync(filterOptions?.GetTasksRequest());
            }
            else
                ToastService.ShowError(result.ErrorMessage ?? LocCommon[CommonRes.Error_GenericApiMessage]);
            _mainLoader?.HideLoader();
        }

        /// <summary>
        /// Every request sent from here has AdditionalTasks set to false. With showLoading false,
        /// both the loader and the re-render are left to the caller.
        /// </summary>
        private async Task LoadTasksAsync(GetTasksRequest? request, bool showLoading = true)
        {
            request!.AdditionalTasks = false;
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

        private async Task LoadMachineAsync(GetByGuidRequest request)
        {
            _currentMachineResponse = await MachinesHttpService.GetMachineAsync(request);
        }

        /// <summary>
        /// All delegates are started before anything is awaited, so the loads overlap. The loader
        /// is hidden and the page re-rendered only after every one has finished.
        /// </summary>
        private async Task LoadDataConcurrentlyAsync(params Func<Task>[] tasks)
        {
            _mainLoader?.ShowLoader();
            await Task.WhenAll(tasks.Select(t => t()));
            _mainLoader?.HideLoader();
            StateHasChanged();
        }

        /// <summary>
        /// When a single scanned task was shown, the saved full list is restored first. The
        /// completed task is then removed from it and the total lowered by one, so the user returns
        /// to the full list without the finished task.
        /// </summary>
        private async Task HandleTaskCompletedAsync(ProductionTaskDto task)
        {
            if (_currentTasksResponse != null)
            {
                RestoreTaskResponseFromHistory();

                var remainingTasks = _currentTasksResponse.Tasks
                    .Where(t => t.Id != task.Id)
                    .ToList();
                _currentTasksResponse = new TaskListResponse(remainingTasks, _currentTasksResponse.TotalTaskCount - 1);
                ToastService.ShowSuccess(LocProdTask[ProductionTaskRes.TaskStatusChanged_Success]);
            }
        }

        /// <summary>
        /// Stores the scroll offset so that RestoreScrollPositionAsync, on a later first render,
        /// can return to it.
        /// </summary>
        private async Task HandleTaskClickedAsync(ProductionTaskDto task)
        {
            await SaveScrollPositionAsync();
        }

        /// <summary>
        /// Clearing the saved list ensures a later completion does not restore it a second time.
        /// </summary>
        private void RestoreTaskResponseFromHistory()
        {
            if (_savedResponse == null) return;
            _currentTasksResponse = _savedResponse;
            _savedResponse = null;
        }

        /// <summary>
        /// These call global scrollHelper functions that the host page must define; InvokeVoidAsync
        /// throws a JSException when a function cannot be found.
        /// </summary>
        private async Task SaveScrollPositionAsync()
        {
            await JSRuntime.InvokeVoidAsync("scrollHelper.saveScrollPosition");
        }

        private async Task RestoreScrollPositionAsync()
        {
            await JSRuntime.InvokeVoidAsync("scrollHelper.restoreScrollPosition");
        }

        private async Task ScrollToBeginningAsync()
        {
            await JSRuntime.InvokeVoidAsync("scrollHelper.scrollToTop");
        }

        /// <summary>
        /// Each filter change reloads the list with the loader shown.
        /// </summary>
        private async Task OnOptionsFilterChangedAsync(GetTasksRequest request)
        {
            await LoadTasksAsync(request);
        }

        /// <summary>
        /// Stores the current page data in the injected state service. LastTasksRequest stays null
        /// when the filter was never rendered.
        /// </summary>
        private void SaveState()
        {
            State.CurrentTasksResponse = _currentTasksResponse;
            State.CurrentMachineResponse = _currentMachineResponse;
            State.LastItemType = Type;
            State.LastTasksRequest = filterOptions?.GetTasksRequest();
        }

        /// <summary>
        /// Restores only when the page Type matches the saved one. The saved request is handed back
        /// to the filter, with showLoading true only when no response was saved. The pagination
        /// then moves to the saved page, or to 1 when no request was saved.
        /// </summary>
        private async Task RestoreStateAsync()
        {
            if (State is null || Type != State.LastItemType) return;

            _currentTasksResponse = State.CurrentTasksResponse;
            _currentMachineResponse = State.CurrentMachineResponse;

            if (State.LastTasksRequest is not null && filterOptions is not null)
            {
                var showLoading = _currentTasksResponse is null;
                await filterOptions.SetTasksRequestAsync(State.LastTasksRequest, showLoading);
            }

            pagination?.SetPage(State?.LastTasksRequest?.Page ?? 1);
        }

        /// <summary>
        /// Moves the filter to the page and size given by the pagination, reloads, then scrolls to
        /// the top so the new page starts in view.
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
        /// Same steps as the previous-page handler, driven by the meta values of the next page.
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
        /// The render tree is built by hand, so each sequence number must stay fixed at its call
        /// site for the diff to match elements between renders. The reference captures here are
        /// what set the loader, dialog, filter, pagination and toast fields used elsewhere.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MainLoader>(0);
            builder.AddComponentReferenceCapture(1, value => _mainLoader = (MainLoader)value);
            builder.CloseComponent();

            builder.OpenComponent<YesNoDialog>(3);
            builder.AddComponentReferenceCapture(4, value => _yesNoDialog = (YesNoDialog)value);
            builder.CloseComponent();

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "panel");
            builder.AddAttribute(8, "b-omkly03g4z");
            // The header panel appears only once a machine with a non-empty name is loaded.
            if (!string.IsNullOrEmpty(_currentMachineResponse?.Name))
            {
                builder.OpenComponent<ScanHeaderPanel>(9);
                builder.AddComponentParameter(10, "Title", _currentMachineResponse?.Name);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenComponent<TasksFilterOptions>(12);
            builder.AddComponentParameter(13, "User", _currentUser);
            builder.AddComponentParameter(14, "OnFilterChanged", EventCallback.Factory.Create<GetTasksRequest>(this, OnOptionsFilterChangedAsync));
            builder.AddComponentReferenceCapture(15, value => filterOptions = (TasksFilterOptions)value);
            builder.CloseComponent();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "taskList");
            builder.AddAttribute(19, "b-omkly03g4z");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "taskList__wrapper");
            builder.AddAttribute(22, "b-omkly03g4z");
            // Virtualize renders only the visible rows of IndexedTasks.
            builder.OpenComponent<Virtualize<IndexedTask>>(23);
            builder.AddComponentParameter(24, "Items", IndexedTasks());
            builder.AddComponentParameter(25, "ChildContent", (RenderFragment<IndexedTask>)(indexedTask => taskBuilder =>
            {
                taskBuilder.OpenComponent<ProductionTask>(26);
                taskBuilder.AddComponentParameter(27, "ProdTask", indexedTask.Task);
                // Shown numbers are one-based, so the first task is numbered 1.
                taskBuilder.AddComponentParameter(28, "Index", indexedTask.Index + 1);
                taskBuilder.AddComponentParameter(29, "WorkerId", _workerId);
                taskBuilder.AddComponentParameter(30, "TaskCompleted", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskCompletedAsync));
                taskBuilder.AddComponentParameter(31, "TaskClicked", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskClickedAsync));
                taskBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<Pagination>(33);
            builder.AddComponentParameter(34, "OnNextPage", EventCallback.Factory.Create<Pagination.PaginationMeta>(this, OnNextPageClickedAsync));
            builder.AddComponentParameter(35, "OnPreviousPage", EventCallback.Factory.Create<Pagination.PaginationMeta>(this, OnPreviousPageClickedAsync));
            builder.AddComponentParameter(36, "PageSize", PAGE_SIZE);
            builder.AddComponentReferenceCapture(37, value => pagination = (Pagination)value);
            builder.CloseComponent();

            builder.OpenComponent<FloatingButton>(39);
            builder.AddComponentParameter(40, "IconName", "refresh");
            // The refresh button reloads with the filter's current request and shows the loader.
            builder.AddComponentParameter(41, "OnClick", EventCallback.Factory.Create(this, async () =>
            {
                await LoadTasksAsync(filterOptions?.GetTasksRequest(), true);
            }));
            builder.CloseComponent();

            builder.OpenComponent<TaskChangedToast>(43);
            builder.AddComponentReferenceCapture(44, value => _taskChangedToast = (TaskChangedToast)value);
            builder.CloseComponent();

            builder.OpenComponent<GroupTakeDialog>(46);
            builder.AddComponentReferenceCapture(47, value => _groupTakeDialog = (GroupTakeDialog)value);
            builder.CloseComponent();
        }
    }
}
