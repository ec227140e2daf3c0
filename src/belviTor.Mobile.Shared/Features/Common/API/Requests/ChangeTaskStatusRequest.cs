/*
 * Pairs any enumerable of task guids with one target TaskStatus; the alias selects the app's enum
 * over the system one.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class ChangeTaskStatusRequest
{
    public required IEnumerable<string> TaskGuids { get; set; }
    public required TaskStatus NewStatus { get; set; }
}
