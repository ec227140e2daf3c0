/*
 * Links a task to a worker, given as an object or an id, together with a time and a work state.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class TaskWorkerDto
{
    public WorkerDto? Worker { get; set; }
    public int? WorkerId { get; set; }
    public int? Time { get; set; }
    public WorkState WorkState { get; set; }
}
