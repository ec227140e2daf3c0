/*
 * Carries one required list of production task ids that initializers must set.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class AddToHangerRequest
{
    public required List<int> ProductionTaskIds { get; set; }
}
