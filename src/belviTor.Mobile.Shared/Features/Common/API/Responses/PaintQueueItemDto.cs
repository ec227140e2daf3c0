/*
 * Pairs a required paint object with a queue date, a PaintQueueStatus, and optional color and
 * group identifiers.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class PaintQueueItemDto
{
    public required PaintObjectDto PaintObject { get; set; }
    public DateTime Date { get; set; }
    public PaintQueueStatus Status { get; set; }
    public string? ColorIdentifier { get; set; }
    public string? GroupIdentifier { get; set; }
}
