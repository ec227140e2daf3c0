/*
 * Displays a transient notification with an icon and a message, and hides it again after five
 * seconds. Show sets the text, makes the toast visible and starts the timer. showCount tags each
 * call so that only the most recent call's timer hides the toast. Hide closes it early, and
 * SetMessage changes the text while it is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace belviTor.Mobile.Shared.Components.Common.Dialogs;

public class TaskChangedToast : ComponentBase
{
    private string Message { get; set; } = string.Empty;
    private bool isVisible = false;
    /// <summary>
    /// Incremented by every Show call. A waiting call hides the toast only if its captured number
    /// is still the latest.
    /// </summary>
    private int showCount;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (isVisible)
        {
            builder.OpenElement(1, "div");
            // Rendering happens only while the toast is visible, so this always resolves to
            // "toast-container show".
            builder.AddAttribute(2, "class", $"toast-container {(isVisible ? "show" : "")}");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "toast-content");
            builder.AddMarkupContent(5, "<img class=\"img\" src=\"notification.png\">");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "toast-message");
            builder.AddContent(8, Message);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public async Task Show(string message)
    {
        var show = ++showCount;
        Message = message;
        isVisible = true;
        await InvokeAsync(StateHasChanged);

        // Wait and auto hide, unless a newer message is shown meanwhile
        await Task.Delay(TimeSpan.FromSeconds(TOAST_DURATION_SECONDS));
        // For example, Show A at 0 s takes number 1 and Show B at 2 s takes number 2. A's wait
        // ends at 5 s with 1 ≠ 2, so nothing happens, and B hides the toast at 7 s.
        if (show == showCount)
            await Hide();
    }

    public async Task Hide()
    {
        isVisible = false;
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Unlike Show and Hide, this calls StateHasChanged directly, so it must run on the component's
    /// dispatcher. It neither changes visibility nor restarts the timer.
    /// </summary>
    public void SetMessage(string message)
    {
        Message = message;
        StateHasChanged();
    }

    private const int TOAST_DURATION_SECONDS = 5;

}
