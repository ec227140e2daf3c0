/*
 * Task and task-group calls covering listing, grouping, details, assignment to storage units or
 * machines, status changes, unloading, machine assignment history and extra tasks. Most wrap their
 * outcome in a Result.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Tasks.Services;

public interface ITaskHttpService
{
    /// <summary>
    /// The only listing call that is not wrapped in a Result, so callers read the TaskListResponse
    /// as it comes.
    /// </summary>
    Task<TaskListResponse> GetAllTasksAsync(GetTasksRequest request);

    /// <summary>
    /// Takes the same GetTasksRequest as GetAllTasksAsync but returns the tasks grouped.
    /// </summary>
    Task<Result<IEnumerable<GroupTasksDto>>> GetGroupedTasksAsync(GetTasksRequest request);

    Task<Result<TaskGroupDto>> GetGroupDetailsAsync(GetByGuidRequest request);

    Task<Result> AssignTaskToStorageUnitAsync(AssignTaskToStorageUnitRequest request);

    Task<Result> AssignTaskToMachineAsync(AssignTaskToMachineRequest request);

    Task<Result<ProductionTaskDto>> GetTaskDetailsAsync(GetByGuidRequest request);

    Task<Result> ChangeStatusAsync(ChangeTaskStatusRequest request);

    Task<Result> ChangeGroupStatusAsync(ChangeGroupStatusRequest request);

    Task<Result> UnloadTaskFromStorageUnitAsync(GetByGuidRequest request);

    Task<Result<IEnumerable<TaskMachineAssignmentHistoryDto>>> GetTaskMachineAssignmentHistory(GetByGuidRequest request);

    Task<Result<ProductionTaskDto>> CreateExtraTask(CreateExtraTaskRequest request);

    Task<Result<IEnumerable<ExtraTaskTypeDto>>> GetExtraTaskTypes();

    /// <summary>
    /// Takes a worker status request yet returns a ProductionTaskDto.
    /// </summary>
    Task<Result<ProductionTaskDto>> ChangeWorkStatus(ChangeWorkerStatusRequest request);
}
