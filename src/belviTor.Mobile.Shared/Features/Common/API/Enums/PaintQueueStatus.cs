/*
 * Tells a first paint run from a repeat, with Primary as the default value.
 */
namespace belviTor.Mobile.Shared.Features.Common.API.Enums;

public enum PaintQueueStatus
{
    Primary = 0,
    Repeat = 1,
}
