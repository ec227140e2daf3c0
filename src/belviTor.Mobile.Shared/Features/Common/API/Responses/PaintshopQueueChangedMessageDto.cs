/*
 * Wraps a paint shop queue snapshot with its timestamp, both set through the primary constructor.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class PaintshopQueueChangedMessageDto(IList<PaintQueueItemDto> queue, DateTime timestamp)
{
    public IList<PaintQueueItemDto> Queue { get; set; } = queue;

    public DateTime Timestamp { get; set; } = timestamp;
}
