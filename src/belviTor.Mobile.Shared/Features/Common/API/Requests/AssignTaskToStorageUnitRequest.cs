/*
 * Has the same shape as the machine assignment request, but targets a storage unit guid and adds
 * an optional worker id; optional members start null or false.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class AssignTaskToStorageUnitRequest
{
    public required string TaskGuid { get; set; }
    public required string StorageUnitGuid { get; set; }
    public int? WorkerId { get; set; } = null;
    public bool AssignGroup { get; set; }
    public GetTasksRequest? TasksRequest { get; set; }
    public int? TasksCount { get; set; }
    public int? GroupId { get; set; } = null;
}
