/*
 * Names a task and a machine by required guid strings, plus an AssignGroup flag and an optional
 * task query, count and group id that all start unset.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class AssignTaskToMachineRequest
{
    public required string TaskGuid { get; set; }
    public required string MachineGuid { get; set; }
    public bool AssignGroup { get; set; }
    public GetTasksRequest? TasksRequest { get; set; }
    public int? TasksCount { get; set; }
    public int? GroupId { get; set; } = null;
}
