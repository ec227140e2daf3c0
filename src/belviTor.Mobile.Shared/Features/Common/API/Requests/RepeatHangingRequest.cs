/*
 * Holds one paint object id taken from the primary constructor.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Requests;

public class RepeatHangingRequest(int paintObjectId)
{
    public int PaintObjectId { get; set; } = paintObjectId;
}
