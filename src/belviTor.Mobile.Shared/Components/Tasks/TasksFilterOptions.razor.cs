/*
 * Holds the task-list filter and turns it into a GetTasksRequest: paging, search text, worker
 * scope, completed or in-progress status, production line, and machine and task ids. Each change
 * made in the panel updates one field, rebuilds the request from every field and passes it to
 * OnFilterChanged. A parent can push in a whole request with SetTasksRequestAsync, or preset
 * values through chained setters before the first render. Production lines are fetched after the
 * first render, and a name preset with SetProductionLine is resolved only then.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Controls;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.ProductionLines;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Security.Claims;
using static belviTor.Mobile.Shared.Components.Common.Controls.SelectList;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Components.Tasks
{
    public partial class TasksFilterOptions : ComponentBase
    {
        private const int DEFAULT_PAGE_SIZE = 500;
        private int pageSize = DEFAULT_PAGE_SIZE;
        private int currentPage = 1;
        private bool showTogglePanel = true;

        private string currentSearchText = string.Empty;
        private string machineGuid = string.Empty;
        private string taskGuid = string.Empty;

        /// <summary>
        /// These say whether each toggle is offered at all. The filter values themselves are
        /// showAllTasks and showCompletedTasks.
        /// </summary>
        private bool _showAllTasksVisible;
        private bool _showCompletedTasksVisible;
        private bool _hiddenMode = false;

        /// <summary>
        /// Taken from the WorkerId claim during initialization. It stays 0 when User is null or the
        /// claim is missing or not an integer.
        /// </summary>
        private int workerId;
        private bool showAllTasks;
        private bool showCompletedTasks;

        private List<ListItem>? _productionLineItems;
        private List<ListItem>? _allProductionLineItems;
        private ListItem? _selectedProductionLineItem;
        /// <summary>
        /// Set by SetProductionLine and matched by title, ignoring case, once the lines are loaded.
        /// </summary>
        private string? _initializedProductionLine;

        [Parameter]
        public required ClaimsPrincipal User { get; set; }

        [Parameter]
        public required bool InitializeWithDefaultValues { get; set; } = true;

        [Parameter]
        public EventCallback<GetTasksRequest> OnFilterChanged { get; set; }

        [Inject]
        public required IProdLineHttpService ProdLineHttpService { get; set; }

        [Inject]
        public required IStringLocalizer<CommonRes> CommonLocalizer { get; set; }

        public TasksFilterOptions SetPagination(int pageSize, int currentPage)
        {
            this.pageSize = pageSize;
            this.currentPage = currentPage;
            return this;
        }

        /// <summary>
        /// The worker id is sent only when showAllTasks is false. The status is either Completed or
        /// InProgress, and with no selected line ProductionLineId is null.
        /// </summary>
        public GetTasksRequest GetTasksRequest()
        {
            return new GetTasksRequest()
            {
                PageSize = pageSize,
                Page = currentPage,
                WorkerId = showAllTasks ? null : workerId,
                SearchText = currentSearchText,
                StatusEnum = showCompletedTasks ? TaskStatus.Completed : TaskStatus.InProgress,
                ProductionLineId = _selectedProductionLineItem?.Id,
                MachineGuid = machineGuid,
                TaskGuid = taskGuid
            };
        }

        /// <summary>
        /// Reverses GetTasksRequest. A null WorkerId turns showAllTasks on, any status other than
        /// Completed turns showCompletedTasks off, and null strings become empty.
        /// </summary>
        public async Task SetTasksRequestAsync(GetTasksRequest request, bool refresh = false)
        {
            pageSize = request.PageSize;
            currentPage = request.Page;
            showAllTasks = request.WorkerId == null;
            currentSearchText = request.SearchText ?? string.Empty;
            showCompletedTasks = request.StatusEnum == TaskStatus.Completed;
            machineGuid = request.MachineGuid ?? string.Empty;
            taskGuid = request.TaskGuid ?? string.Empty;

            // Only the selectable lines are searched. An unknown id, an excluded line, or a call
            // made before the lines load leaves no selection.
            _selectedProductionLineItem = _productionLineItems?.FirstOrDefault(p => p.Id == request.ProductionLineId);

            // Without refresh nothing is raised. With refresh, the request passed in is forwarded
            // as is, not one rebuilt from the fields.
            if (refresh)
            {
                if (OnFilterChanged.HasDelegate)
                {
                    await OnFilterChanged.InvokeAsync(request);
                }
            }
        }

        protected override Task OnInitializedAsync()
        {
            if (int.TryParse(User?.FindFirst("WorkerId")?.Value, out int wId))
            {
                workerId = wId;
            }

            return base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Toggle visibility is set here only under InitializeWithDefaultValues; otherwise
                // values given through the visibility setters are kept. Show-all is offered only
                // to users in the Task_View_All role.
                if (InitializeWithDefaultValues)
                {
                    _showCompletedTasksVisible = true;
                    _showAllTasksVisible = User?.IsInRole(Permissions.Task_View_All.ToString()) ?? false;
                }

                await LoadProductionLinesAsync();
                // OnAfterRenderAsync does not trigger a render by itself, so this call is what
                // makes the loaded lines appear.
                StateHasChanged();
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// These setters only change fields. Nothing rerenders until Rebuild or a later render, and
        /// none of them raises OnFilterChanged.
        /// </summary>
        public TasksFilterOptions ToggleShowAllTasksVisibility(bool value)
        {
            _showAllTasksVisible = value;
            return this;
        }

        public TasksFilterOptions SetHiddenMode(bool value)
        {
            _hiddenMode = value;
            return this;
        }

        public TasksFilterOptions ToggleShowCompletedVisibility(bool value)
        {
            _showCompletedTasksVisible = value;
            return this;
        }

        public TasksFilterOptions ShowCompletedTasksOnly(bool value)
        {
            showCompletedTasks = value;
            return this;
        }

        public TasksFilterOptions ShowAllTasks(bool value)
        {
            showAllTasks = value;
            return this;
        }

        public TasksFilterOptions SetProductionLine(string name)
        {
            _initializedProductionLine = name;
            return this;
        }

        public void Rebuild()
        {
            StateHasChanged();
        }

        private void ToggleOptionsPanel()
        {
            showTogglePanel = !showTogglePanel;
            StateHasChanged();
        }


        private async Task LoadProductionLinesAsync()
        {
            var lines = await ProdLineHttpService.GetProductionLinesAsync();
            _allProductionLineItems = lines?.Select(p => new ListItem
            {
                Id = p.Id,
                Title = p.Name,
            }).ToList() ?? [];

            // The line named "Malarnia" is left out of the selectable list but kept in the full
            // list, so a preset name can still match it. A null result gives empty lists.
            _productionLineItems = lines?.Where(x => x.Name != "Malarnia").Select(p => new ListItem
            {
                Id = p.Id,
                Title = p.Name,
            }).ToList() ?? [];

            // A preset name that matches no line still goes through ProductionLineChangedAsync
            // with null, which clears the selection and notifies the parent.
            if (_initializedProductionLine != null)
            {
                _selectedProductionLineItem = _allProductionLineItems.FirstOrDefault(p => p.Title.Equals(_initializedProductionLine, StringComparison.InvariantCultureIgnoreCase));
                await ProductionLineChangedAsync(_selectedProductionLineItem);
            }
        }

        /// <summary>
        /// Same pattern as the three handlers below: store the new value, build the request from
        /// all fields, then notify the parent if one is listening.
        /// </summary>
        private async Task ProductionLineChangedAsync(ListItem item)
        {
            _selectedProductionLineItem = item;

            var request = GetTasksRequest();

            if (OnFilterChanged.HasDelegate)
            {
                await OnFilterChanged.InvokeAsync(request);
            }
        }

        private async Task AllTasksCheckChangedAsync(bool showAllTasks)
        {
            this.showAllTasks = showAllTasks;
            var request = GetTasksRequest();

            if (OnFilterChanged.HasDelegate)
            {
                await OnFilterChanged.InvokeAsync(request);
            }
        }

        private async Task SearchFilterChangedAsync(string searchText)
        {
            currentSearchText = searchText;
            var request = GetTasksRequest();

            if (OnFilterChanged.HasDelegate)
            {
                await OnFilterChanged.InvokeAsync(request);
            }
        }

        private async Task ShowCompletedTasksChangedAsync(bool showCompleted)
        {
            showCompletedTasks = showCompleted;
            var request = GetTasksRequest();

            if (OnFilterChanged.HasDelegate)
            {
                await OnFilterChanged.InvokeAsync(request);
            }
        }
    }
}
