/*
 * Renders one storage unit as a collapsible block with its production tasks and, recursively, its
 * child units. Load, hide and assign actions are passed up through EventCallback parameters, while
 * completed, unloaded and socket-reported changes are applied to the unit's own task list. A
 * WebSocket subscription made at initialization is removed in Dispose. A toast captured during
 * rendering shows change messages. The scroll position is saved on a task click and restored on
 * first render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using belviTor.Mobile.Localization.Resources;
using System.Threading.Tasks;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using MudBlazor;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using System.Collections.Generic;
using System.Linq;

namespace belviTor.Mobile.Shared.Components.Tasks
{
    public class StorageUnitWithTasks : ComponentBase, IDisposable
    {
        [Parameter] public string UniqueId { get; set; }
        [Parameter]
        public required StorageUnitDto ParentStorageUnit { get; set; }
        [Parameter] public EventCallback<ProductionTaskDto> TaskAssigned { get; set; }
        [Parameter] public EventCallback<int> LoadTasksClicked { get; set; }
        [Parameter] public EventCallback<int> HideTasksClicked { get; set; }
        [Parameter]
        public required int WorkerId { get; set; }
        [Inject]
        public required AuthenticationStateProvider AuthStateProvider { get; set; }
        [Inject]
        public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }
        [Inject]
        public required IStringLocalizer<CommonRes> CommonResLoc { get; set; }
        [Inject]
        public required IJSRuntime JSRuntime { get; set; }
        [Inject]
        public required IWebSocketService WebSocketService { get; set; }
        [Parameter] public bool ShowAssignButton { get; set; } = true;
        [Parameter] public bool ShowUnloadButton { get; set; } = true;
        [Parameter] public bool ShowReloadButton { get; set; } = true;
        [Parameter] public bool ShowStatusButton { get; set; } = true;
        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree, so it stays null until the
        /// first render has run.
        /// </summary>
        public TaskChangedToast? _taskChangedToast;
        /// <summary>
        /// Worker id read from the signed-in user's claim and passed to each ProductionTask; it
        /// stays 0 when the claim is missing or not numeric. The WorkerId parameter is used instead
        /// for recipient filtering and for child units.
        /// </summary>
        private int _workerId;
        protected override async Task OnInitializedAsync()
        {
            // Subscribed here and removed in Dispose; without the removal the service would keep
            // calling into this instance after it has left the page.
            WebSocketService.TaskChanged += OnTaskChanged;
            var authState = await AuthStateProvider.GetAuthenticationStateAsync();
            // TryParse returns false for a null claim value, so a missing auth state or claim
            // leaves _workerId unchanged.
            if (int.TryParse(authState?.User.FindFirst("WorkerId")?.Value, out int workerId))
            {
                _workerId = workerId;
            }
            await base.OnInitializedAsync();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await RestoreScrollPositionAsync();
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        public void Dispose()
        {
            WebSocketService.TaskChanged -= OnTaskChanged;
        }

        /// <summary>
        /// Runs on the socket's thread, so the body is marshalled onto the renderer through
        /// InvokeAsync before touching component state. It does nothing until the toast exists and
        /// the message lists WorkerId as a recipient.
        /// </summary>
        private async void OnTaskChanged(object? sender, TaskChangedEventArgs e)
        {
            await InvokeAsync(async () =>
            {
                if (_taskChangedToast != null && e.Message.Recipients.Contains(WorkerId))
                {
                    await _taskChangedToast.Show(e.Message.Message);
                    // Only a change to a task shown here removes it. A new list is assigned
                    // instead of mutating the old one. TasksCount is not adjusted on this path.
                    if (ParentStorageUnit.Tasks.Select(x => x.Id).Contains(e.Message.TaskId))
                    {
                        ParentStorageUnit.Tasks = ParentStorageUnit.Tasks.Where(x => x.Id != e.Message.TaskId).ToList();
                        StateHasChanged();
                    }
                }
            });
        }

        /// <summary>
        /// Needs no StateHasChanged, because an EventCallback created with this component as
        /// receiver re-renders it after the handler returns.
        /// </summary>
        private void HandleTaskCompleted(ProductionTaskDto task)
        {
            if (ParentStorageUnit != null)
            {
                // Except compares with the DTO's equality and also drops duplicate entries.
                // TasksCount is lowered by one on every call.
                var newTasks = ParentStorageUnit.Tasks.Except(new[] { task }).ToList();
                ParentStorageUnit.Tasks = newTasks;
                ParentStorageUnit.TasksCount--;
            }
        }
        private async Task HandleLoadTasksClicked(int storageUnitId)
        {
            if (LoadTasksClicked.HasDelegate)
            {
                await LoadTasksClicked.InvokeAsync(storageUnitId);
            }
        }
        private async Task HandleHideTasksClicked(int storageUnitId)
        {
            if (HideTasksClicked.HasDelegate)
            {
                await HideTasksClicked.InvokeAsync(storageUnitId);
            }
        }
        /// <summary>
        /// Saves the current scroll offset through the JS helper, so RestoreScrollPositionAsync can
        /// return to it on a later first render.
        /// </summary>
        private async Task HandleTaskClickedAsync(ProductionTaskDto task)
        {
            await SaveScrollPositionAsync();
        }
        private async Task HandleTaskAssignedAsync(ProductionTaskDto task)
        {
            if (TaskAssigned.HasDelegate)
            {
                await TaskAssigned.InvokeAsync(task);
            }
        }
        private async Task HandleTaskUnloadedAsync(ProductionTaskDto task)
        {
            // Mutates the existing collection in place, so Tasks must be a type with Remove; the
            // count is lowered by one as in HandleTaskCompleted.
            ParentStorageUnit.Tasks.Remove(task);
            ParentStorageUnit.TasksCount--;
            StateHasChanged();
        }
        private async Task SaveScrollPositionAsync()
        {
            await JSRuntime.InvokeVoidAsync("scrollHelper.saveScrollPosition");
        }
        private async Task RestoreScrollPositionAsync()
        {
            await JSRuntime.InvokeVoidAsync("scrollHelper.restoreScrollPosition");
        }

        /// <summary>
        /// Sequence numbers are fixed per call site. The loops below reuse the same numbers on
        /// every iteration, so the diff matches tasks and children by position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "scanItems");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "item");

            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            // The label's for attribute points at this id, so tapping the header toggles the
            // checkbox; UniqueId must differ between units on the same page.
            builder.AddAttribute(6, "id", "checkbox-" + UniqueId);
            builder.CloseElement();

            builder.OpenElement(7, "label");
            builder.AddAttribute(8, "for", "checkbox-" + UniqueId);

            builder.OpenElement(9, "p");
            builder.AddAttribute(10, "class", "title");
            builder.AddContent(11, ParentStorageUnit?.Name);
            builder.AddContent(12, " ");
            builder.OpenElement(13, "span");
            builder.AddContent(14, ParentStorageUnit?.Guid);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "tasks-badge");
            builder.AddAttribute(17, "aria-label", "Tasks count");
            // Shows the stored TasksCount rather than the loaded task count, so it can be non-zero
            // before any tasks are loaded.
            builder.AddContent(18, ParentStorageUnit?.TasksCount ?? 0);
            builder.CloseElement();

            builder.OpenElement(19, "img");
            builder.AddAttribute(20, "src", "arrow.png");
            builder.CloseElement();

            // Closes the label; the badge and arrow image are inside it, so tapping them also
            // toggles the checkbox.
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "item__content");

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "load-tasks-button-row");

            builder.OpenElement(25, "button");
            builder.AddAttribute(26, "class", "load-tasks-button");
            // The lambda reads the id at click time; with no unit the parent receives 0.
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleLoadTasksClicked(ParentStorageUnit?.Id ?? 0)));
            builder.AddAttribute(28, "aria-label", "Load tasks for storage unit");
            builder.AddContent(29, "Wczytaj detale");
            builder.CloseElement();

            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "class", "hide-tasks-button");
            builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleHideTasksClicked(ParentStorageUnit?.Id ?? 0)));
            builder.AddAttribute(33, "aria-label", "Hide tasks for storage unit");
            builder.AddContent(34, "Ukryj detale");
            builder.CloseElement();

            builder.CloseElement();

            // The condition re-reads Tasks on every pass. For example, with three tasks it renders
            // indices 1, 2 and 3 for display. A null unit or list renders none.
            for (var index = 0; index < (ParentStorageUnit?.Tasks?.Count() ?? 0); index++)
            {
                // Safe to dereference here, since the loop condition can only be true when both
                // the unit and its Tasks are non-null.
                var task = ParentStorageUnit.Tasks.ElementAt(index);
                builder.OpenComponent<ProductionTask>(35);
                builder.AddComponentParameter(36, "ProdTask", task);
                builder.AddComponentParameter(37, "Index", index + 1);
                // Completion and unloading are handled at this level, because each nested instance
                // edits only its own unit's task list.
                builder.AddComponentParameter(38, "TaskCompleted", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskCompleted));
                builder.AddComponentParameter(39, "TaskClicked", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskClickedAsync));
                builder.AddComponentParameter(40, "TaskAssigned", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskAssignedAsync));
                builder.AddComponentParameter(41, "TaskUnloaded", EventCallback.Factory.Create<ProductionTaskDto>(this, HandleTaskUnloadedAsync));
                builder.AddComponentParameter(42, "WorkerId", _workerId);
                builder.AddComponentParameter(43, "ShowAssignButton", ShowAssignButton);
                builder.AddComponentParameter(44, "ShowReloadButton", ShowReloadButton);
                builder.AddComponentParameter(45, "ShowStatusButton", ShowStatusButton);
                builder.AddComponentParameter(46, "ShowUnloadButton", ShowUnloadButton);
                builder.CloseComponent();
            }

            // Each child gets a new instance of this component, so the tree renders to any depth.
            // Load, hide and assign callbacks are forwarded unchanged, so the top-level owner
            // receives them from every level.
            foreach (var child in ParentStorageUnit?.Children ?? new List<StorageUnitDto>())
            {
                builder.OpenComponent<StorageUnitWithTasks>(47);
                builder.AddComponentParameter(48, "WorkerId", WorkerId);
                builder.AddComponentParameter(49, "LoadTasksClicked", LoadTasksClicked);
                builder.AddComponentParameter(50, "HideTasksClicked", HideTasksClicked);
                builder.AddComponentParameter(51, "ParentStorageUnit", child);
                // Each child's Guid becomes its UniqueId, which keeps the checkbox ids distinct
                // across the tree.
                builder.AddComponentParameter(52, "UniqueId", child.Guid);
                builder.AddComponentParameter(53, "ShowAssignButton", ShowAssignButton);
                builder.AddComponentParameter(54, "ShowReloadButton", ShowReloadButton);
                builder.AddComponentParameter(55, "ShowStatusButton", ShowStatusButton);
                builder.AddComponentParameter(56, "ShowUnloadButton", ShowUnloadButton);
                builder.AddComponentParameter(57, "TaskAssigned", TaskAssigned);
                builder.CloseComponent();
            }

            // These three calls close item__content, item and scanItems in that order; the toast
            // below is rendered outside the block.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<TaskChangedToast>(58);
            // The captured instance is what OnTaskChanged checks before showing a message.
            builder.AddComponentReferenceCapture(59, value => _taskChangedToast = (TaskChangedToast)value);
            builder.CloseComponent();
        }
    }
}
