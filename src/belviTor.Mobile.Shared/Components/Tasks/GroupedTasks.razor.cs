/*
 * Shows one task group with its counters and tasks. "Complete all" asks through the group take
 * dialog for the whole group or a quantity, completes that many of the group's tasks matching
 * TasksRequest, and reports the change through CompleteAllClicked.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Components.Tasks;

public partial class GroupedTasks : ComponentBase
{
    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }
    [Inject]
    public required ITaskHttpService TaskHttpService { get; set; }
    [Inject]
    public required IToastService ToastService { get; set; }

    [Parameter]
    public required GroupTasksDto GroupTask { get; set; }
    [Parameter]
    public required int WorkerId { get; set; }
    [Parameter]
    public GetTasksRequest? TasksRequest { get; set; }
    [Parameter]
    public string? UniqueId { get; set; }
    [Parameter]
    public EventCallback<ProductionTaskDto> TaskAssigned { get; set; }
    [Parameter]
    public EventCallback<GroupChangedEvent> CompleteAllClicked { get; set; }

    /// <summary>
    /// Must be set before CompleteAllAsync runs, because that method dereferences it with the
    /// null-forgiving operator.
    /// </summary>
    private GroupTakeDialog? _groupTakeDialog;

    private async Task CompleteAllAsync()
    {
        var take = await _groupTakeDialog!.ShowDialogAsync(GroupTask);
        // A null result ends the action here, with no request sent and no event raised.
        if (take is null)
        {
            return;
        }

        // With no TasksRequest parameter an empty GetTasksRequest is sent in its place, and
        // TasksCount stays null when the whole group is taken.
        var result = await TaskHttpService.ChangeGroupStatusAsync(new ChangeGroupStatusRequest
        {
            GroupId = GroupTask.GroupId,
            NewStatus = TaskStatus.Completed,
            TasksRequest = TasksRequest ?? new GetTasksRequest(),
            TasksCount = take.TakeWholeGroup ? null : take.Quantity
        });

        if (!result.IsSuccess)
        {
            // The toast uses the fixed localized text, not any error message from the result.
            ToastService.ShowError(ProdTaskLoc[ProductionTaskRes.CompleteAllTasksFailed]);
            return;
        }

        ToastService.ShowSuccess(ProdTaskLoc[ProductionTaskRes.CompleteAllTasksSuccess]);
        // The event's third argument is true once the quantity reaches the group's current count:
        // whole group of 8 gives 8 and true, Quantity 3 of 8 gives false, and Quantity 10 of 8
        // gives true.
        var quantity = take.TakeWholeGroup ? GroupTask.CurrentTasksCount : take.Quantity;
        await CompleteAllClicked.InvokeAsync(new GroupChangedEvent(GroupTask, quantity, quantity >= GroupTask.CurrentTasksCount));
    }
}
