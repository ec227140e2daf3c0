/*
 * Holds the paint shop queue event name in a nested class, read as
 * Constants.PaintshopHub.QueueChangedName.
 */
namespace belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
public static class Constants
{
    public class PaintshopHub
    {
        public const string QueueChangedName = "PaintshopQueueChanged";
    }
}
