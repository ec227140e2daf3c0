/*
 * Wraps one paint object id, given through the primary constructor.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class FinishHangerRequest(int paintObjectId)
{
    public int PaintObjectId { get; set; } = paintObjectId;
}
