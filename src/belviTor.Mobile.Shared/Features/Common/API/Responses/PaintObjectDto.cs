/*
 * Holds a paint object: id, guid, worker name, date, task count, color, and the drawing and job
 * number it belongs to, with most strings required.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class PaintObjectDto
{
    public required int Id { get; set; }
    public required string Guid { get; set; }
    public required string WorkerDisplayName { get; set; }
    public DateTime Date { get; set; }
    public int TasksCount { get; set; }
    public required string Color { get; set; }
    public int DrawingId { get; set; }
    public required string DrawingIdentifier { get; set; }
    public required string JobNumber { get; set; }
}
