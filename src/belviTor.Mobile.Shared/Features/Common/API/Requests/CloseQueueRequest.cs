/*
 * Holds an optional queue id, which stays null until it is assigned.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class CloseQueueRequest
{
    public Guid? QueueId { get; set; }
}
