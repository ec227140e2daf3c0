/*
 * Carries only an extra task type id, which is zero unless set.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class CreateExtraTaskRequest
{
    public int ExtraTaskTypeId { get; set; }
}
