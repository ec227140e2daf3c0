/*
 * Shows hints in one DynamicTooltip, keyed per worker. A tutorial tooltip opens expanded with a
 * timer the first time a key is seen for a worker and stores a flag in device Preferences; after
 * that it opens collapsed. ShowTooltip always opens expanded with a timer.
 */
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using Microsoft.Maui.Storage;

namespace belviTor.Mobile.Shared.Features.Common;

public class TooltipManager(DynamicTooltip tooltip, int workerId)
{
    private readonly DynamicTooltip _tooltip = tooltip;
    private readonly int _workerId = workerId;
    public DynamicTooltip Tooltip => _tooltip;

    public void ShowTutorialTooltip(string key, string text, TimeSpan time)
    {
        // For worker 42 and key scan the stored key is 42-scan; with worker id 0, every caller
        // using that id shares one flag.
        if (Preferences.Get($"{_workerId}-{key}", false))
        {
            _tooltip
                .SetTooltipText(text)
                .SetTooltipState(DynamicTooltip.DynamicTooltipState.Collapsed)
                .ShowTooltip();
        }
        else
        {
            Preferences.Set($"{_workerId}-{key}", true);

            _tooltip
                .SetTooltipText(text)
                .SetTooltipState(DynamicTooltip.DynamicTooltipState.Expanded)
                .ExpandTooltipWithTimer(time);
        }
    }

    public void ShowTooltip(string key, string text, TimeSpan time)
    {
        _tooltip
            .SetTooltipText(text)
            .SetTooltipState(DynamicTooltip.DynamicTooltipState.Expanded)
            .ExpandTooltipWithTimer(time);
    }
}
