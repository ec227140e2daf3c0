/*
 * Blazor tooltip whose visibility, expanded/collapsed state, text and progress-bar width live in
 * fields that the markup renders. The fluent setters return the component, so a caller can chain
 * text and state before showing it. ExpandTooltipWithTimer expands and shows the tooltip, moves
 * the progress width forward every 25 ms for the given time, then collapses it and resets the bar.
 */
namespace belviTor.Mobile.Shared.Components.Common.Dialogs
{
    public partial class DynamicTooltip
    {
        public enum DynamicTooltipState
        {
            Expanded,
            Collapsed
        }

        private bool isVisible = false;
        private DynamicTooltipState tooltipState = DynamicTooltipState.Collapsed;
        private string tooltipText = string.Empty;
        private string progressWidth = "0%";

        public void ShowTooltip()
        {
            isVisible = true;
            StateHasChanged();
        }

        public void HideTooltip()
        {
            isVisible = false;
            StateHasChanged();
        }

        public async void ExpandTooltipWithTimer(TimeSpan time)
        {
            tooltipState = DynamicTooltipState.Expanded;
            ShowTooltip();
            var totalDurationMs = time.TotalMilliseconds;
            var interval = 25;
            // Steps is a double, so the loop runs up to the next whole pass. For example, 30 ms
            // gives 1.2, which means two passes, and a zero span gives no passes and collapses at
            // once.
            var steps = totalDurationMs / interval;

            for (int i = 0; i < steps; i++)
            {
                // The width climbs from 0% to just under 100%. With 2 seconds, steps is 80 and the
                // last pass (i = 79) gives ceil(98.75) = 99%.
                progressWidth = $"{Math.Ceiling(i / steps * 100)}%";
                await InvokeAsync(() =>
                {
                    StateHasChanged();
                });
                await Task.Delay(interval);
            }
            CollapseTooltip();
        }

        public DynamicTooltip SetTooltipText(string text)
        {
            tooltipText = text;
            return this;
        }

        public DynamicTooltip SetTooltipState(DynamicTooltipState state)
        {
            tooltipState = state;
            return this;
        }

        private void ToggleTooltipState()
        {
            // Flipping the state always restarts the progress bar at 0%.
            tooltipState = tooltipState == DynamicTooltipState.Collapsed ? DynamicTooltipState.Expanded : DynamicTooltipState.Collapsed;
            progressWidth = "0%";
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        private void CollapseTooltip()
        {
            tooltipState = DynamicTooltipState.Collapsed;
            progressWidth = "0%";
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }
    }
}
