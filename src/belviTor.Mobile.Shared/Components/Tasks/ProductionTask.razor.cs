/*
 * Renders one production task row. Tapping it raises TaskClicked and opens the task's details. The
 * buttons shown by the Show* parameters start or stop the worker's work on the task, complete it,
 * reload it from the server, assign it to a storage unit read from a dialog or a scan, and unload
 * it from its storage unit after a question; each raises its event once the server agreed.
 */
using Blazored.Toast.Services;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Components.Tasks;

public partial class ProductionTask : ComponentBase
{
    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }
    [Inject]
    public required IStringLocalizer<CommonRes> CommonResLoc { get; set; }
    [Inject]
    public required NavigationManager NavigationManager { get; set; }
    [Inject]
    public required ITaskHttpService TaskHttpService { get; set; }
    [Inject]
    public required IToastService ToastService { get; set; }

    [Parameter]
    public required ProductionTaskDto ProdTask { get; set; }
    [Parameter]
    public required int Index { get; set; }
    [Parameter]
    public int WorkerId { get; set; }
    [Parameter]
    public EventCallback<ProductionTaskDto> TaskClicked { get; set; }
    [Parameter]
    public EventCallback<ProductionTaskDto> TaskCompleted { get; set; }
    [Parameter]
    public EventCallback<ProductionTaskDto> TaskAssigned { get; set; }
    [Parameter]
    public EventCallback<ProductionTaskDto> TaskUnloaded { get; set; }
    [Parameter]
    public bool ShowAssignButton { get; set; } = true;
    [Parameter]
    public bool ShowReloadButton { get; set; } = true;
    [Parameter]
    public bool ShowStatusButton { get; set; } = true;
    [Parameter]
    public bool ShowUnloadButton { get; set; } = true;

    /// <summary>
    /// Both dialogs are reached through null-conditional calls, so if one is not set its button
    /// does nothing.
    /// </summary>
    private TextInputDialog? _textInputDialog;
    private YesNoDialog? _yesNoDialog;

    /// <summary>
    /// True only for an InProgress entry of this worker: with workers {5, InProgress} and {7,
    /// NotStarted} and WorkerId 7 it is false, so the next toggle asks for InProgress; WorkerId is
    /// 0 when the parameter is not given.
    /// </summary>
    private bool IsWorking => ProdTask.Workers.Any(w => w.WorkerId == WorkerId && w.WorkState == WorkState.InProgress);

    private async Task OnTaskClickedAsync()
    {
        // The event is awaited before navigating, so the parent handles the click first;
        // navigation follows whatever it does.
        await TaskClicked.InvokeAsync(ProdTask);
        NavigationManager.NavigateTo($"/task-details/{ProdTask.Guid}");
    }

    private async Task ChangeWorkStatusAsync()
    {
        // Toggles the worker's state: a working worker is sent NotStarted, any other InProgress.
        var result = await TaskHttpService.ChangeWorkStatus(new ChangeWorkerStatusRequest
        {
            TaskId = ProdTask.Id,
            NewStatus = IsWorking ? WorkState.NotStarted : WorkState.InProgress
        });

        // A success with a null Value still takes the error branch.
        if (result.IsSuccess && result.Value is not null)
        {
            // Only these three fields are copied onto ProdTask, which is updated in place, so
            // IsWorking is recomputed from the new Workers on the next render.
            ProdTask.Workers = result.Value.Workers;
            ProdTask.Status = result.Value.Status;
            ProdTask.StartedAt = result.Value.StartedAt;
        }
        else
        {
            ToastService.ShowError(result.ErrorMessage ?? ProdTaskLoc[ProductionTaskRes.StatusChangeFailed]);
        }
    }

    private async Task CompleteAsync()
    {
        // The request carries a single-element list holding this task's Guid.
        var result = await TaskHttpService.ChangeStatusAsync(new ChangeTaskStatusRequest
        {
            TaskGuids = [ProdTask.Guid!],
            NewStatus = TaskStatus.Completed
        });

        if (result.IsSuccess)
        {
            // ProdTask itself is not changed here; only TaskCompleted is raised.
            await TaskCompleted.InvokeAsync(ProdTask);
        }
        else
        {
            // Unlike the other handlers, this one ignores the result's error message and shows
            // fixed text.
            ToastService.ShowError(ProdTaskLoc[ProductionTaskRes.StatusChangeFailed]);
        }
    }

    private async Task ReloadAsync()
    {
        var result = await TaskHttpService.GetTaskDetailsAsync(new GetByGuidRequest(ProdTask.Guid!));

        if (result.IsSuccess && result.Value is not null)
        {
            // The parameter is replaced with the server's copy, which stands until the parent sets
            // the parameter again on a later render.
            ProdTask = result.Value;
        }
        else
        {
            ToastService.ShowError(result.ErrorMessage ?? CommonResLoc[CommonRes.Error_GenericApiMessage]);
        }
    }

    private void ShowAssignDialog()
    {
        // The dialog passes the entered or scanned text to AssignAsync; creating the callback with
        // this as receiver makes the component re-render after it runs.
        _textInputDialog?.ShowDialog(CommonResLoc[CommonRes.InputDialogAssignTitle], EventCallback.Factory.Create<string>(this, AssignAsync));
    }

    /// <summary>
    /// storageUnitGuid is sent as received, and WorkerId goes along with it; on success ProdTask is
    /// not updated, and only TaskAssigned is raised.
    /// </summary>
    private async Task AssignAsync(string storageUnitGuid)
    {
        var result = await TaskHttpService.AssignTaskToStorageUnitAsync(new AssignTaskToStorageUnitRequest
        {
            TaskGuid = ProdTask.Guid!,
            StorageUnitGuid = storageUnitGuid,
            WorkerId = WorkerId
        });

        if (!result.IsSuccess)
        {
            ToastService.ShowError(result.ErrorMessage ?? CommonResLoc[CommonRes.Error_GenericApiMessage]);
            return;
        }

        ToastService.ShowSuccess(ProdTaskLoc[ProductionTaskRes.AssignedTaskMessage]);
        await TaskAssigned.InvokeAsync(ProdTask);
    }

    private void ShowUnloadDialog()
    {
        // Only a yes answer runs UnloadAsync; the no callback is empty.
        _yesNoDialog?.ShowDialog(CommonResLoc[CommonRes.UnassignTaskQuestion], UnloadAsync, () => { });
    }

    private async Task UnloadAsync()
    {
        // On success ProdTask is left as is, and only TaskUnloaded tells the parent.
        var result = await TaskHttpService.UnloadTaskFromStorageUnitAsync(new GetByGuidRequest(ProdTask.Guid!));

        if (!result.IsSuccess)
        {
            ToastService.ShowError(result.ErrorMessage ?? CommonResLoc[CommonRes.Error_GenericApiMessage]);
            return;
        }

        ToastService.ShowSuccess(ProdTaskLoc[ProductionTaskRes.TaskUnloadedMessage]);
        await TaskUnloaded.InvokeAsync(ProdTask);
    }
}
