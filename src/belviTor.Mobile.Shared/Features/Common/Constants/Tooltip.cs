/*
 * Default and short tooltip durations, as plain integers with no stated unit.
 */
namespace belviTor.Mobile.Shared.Features.Common.Constants;

public static class Tooltip
{
    public const int DEFAULT_TOOLTIP_DURATION = 5;
    public const int SHORT_TOOLTIP_DURATION = 2;
}
