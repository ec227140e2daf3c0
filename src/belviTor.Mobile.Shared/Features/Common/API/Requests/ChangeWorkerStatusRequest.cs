/*
 * Carries a task id and a new WorkState, with AssignGroup false unless set.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class ChangeWorkerStatusRequest
{
    public required int TaskId { get; set; }
    public required WorkState NewStatus { get; set; }
    public bool AssignGroup { get; set; }
}
