/*
 * Carries a group id, a target status and a required task query; the alias makes TaskStatus mean
 * the app's enum here rather than the System.Threading.Tasks one.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using TaskStatus = belviTor.Mobile.Shared.Features.Common.API.Enums.TaskStatus;

namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class ChangeGroupStatusRequest
{
    public required int GroupId { get; set; }
    public required TaskStatus NewStatus { get; set; }
    public required GetTasksRequest TasksRequest { get; set; }
    public int? TasksCount { get; set; }
}
