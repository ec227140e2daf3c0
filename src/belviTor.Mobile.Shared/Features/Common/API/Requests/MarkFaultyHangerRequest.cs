/*
 * Wraps one paint object id passed through the primary constructor.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class MarkFaultyHangerRequest(int paintObjectId)
{
    public int PaintObjectId { get; set; } = paintObjectId;
}
