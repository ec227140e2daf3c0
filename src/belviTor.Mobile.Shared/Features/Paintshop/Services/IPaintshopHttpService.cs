/*
 * Paintshop hanger actions sent to the server: adding to a hanger, repeating a hanging, finishing
 * a hanger or marking it faulty, and closing a queue. Each takes its own request type and returns
 * only a non-generic Result with no payload.
 */
using belviTor.Mobile.Shared.Features.Common.API.Requests;

namespace belviTor.Mobile.Shared.Features.Paintshop.Services;

public interface IPaintshopHttpService
{
    Task<Common.API.Responses.Result> AddToHangerAsync(AddToHangerRequest request);

    Task<Common.API.Responses.Result> RepeatHangingAsync(RepeatHangingRequest request);

    Task<Common.API.Responses.Result> FinishHangerAsync(FinishHangerRequest request);

    Task<Common.API.Responses.Result> MarkHangerAsFaultyAsync(MarkFaultyHangerRequest request);

    Task<Common.API.Responses.Result> CloseQueueAsync(CloseQueueRequest request);
}
