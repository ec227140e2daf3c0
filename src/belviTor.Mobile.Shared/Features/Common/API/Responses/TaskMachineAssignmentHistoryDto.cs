/*
 * One history entry that links a worker to a machine and a task at a date, with display names and
 * the task topic carried alongside.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class TaskMachineAssignmentHistoryDto
{
    public DateTime Date { get; set; }

    public int WorkerId { get; set; }

    public string? WorkerDisplayName { get; set; }

    public string? MachineGuid { get; set; }

    public string? TaskGuid { get; set; }

    public string? MachineName { get; set; }

    public string? TaskTopic { get; set; }
}
