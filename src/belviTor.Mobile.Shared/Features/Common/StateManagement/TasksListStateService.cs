/*
 * Holds task list state: the last task and machine responses, the last panel item type and the
 * last tasks request.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Tasks.Dtos;

namespace belviTor.Mobile.Shared.Features.Common.StateManagement;

public class TasksListStateService : IStateService
{
    public TaskListResponse? CurrentTasksResponse { get; set; }
    public MachineDto? CurrentMachineResponse { get; set; }
    public PanelItemType LastItemType { get; set; }
    public GetTasksRequest? LastTasksRequest { get; set; }

    public void ClearState()
    {
        CurrentTasksResponse = null;
        CurrentMachineResponse = null;
        // Sets PanelItemType.Other rather than leaving the previous type in place.
        LastItemType = PanelItemType.Other;
        LastTasksRequest = null;
    }
}
