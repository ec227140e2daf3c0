/*
 * Pairs a required protocol id with a required enumerable of task ids.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class CompleteProtocolPickingRequest
{
    public required int ProtocolId { get; set; }
    public required IEnumerable<int> TaskIds { get; set; }
}
