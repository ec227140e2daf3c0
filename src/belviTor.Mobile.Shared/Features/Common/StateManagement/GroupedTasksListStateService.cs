/*
 * Holds the grouped task list and the last tasks request; ClearState assigns a new empty list, so
 * code still holding the old list keeps its items.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Features.Common.StateManagement;

public class GroupedTasksListStateService : IStateService
{
    public List<GroupTasksDto> GroupedTasksResponse { get; set; } = [];
    public GetTasksRequest? LastTasksRequest { get; set; }

    public void ClearState()
    {
        LastTasksRequest = null;
        GroupedTasksResponse = [];
    }
}
