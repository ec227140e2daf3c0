/*
 * Two radio buttons pick false or true, and a change passes the chosen value to OnToggle.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Common.Controls;
public partial class ToggleSwitch : ComponentBase
{
    [Parameter]
    public string FalseLabel { get; set; } = "Off";
    [Parameter]
    public string TrueLabel { get; set; } = "On";

    [Parameter]
    public EventCallback<bool> OnToggle { get; set; }

    [Parameter]
    public bool IsChecked { get; set; }

    /// <summary>
    /// IsChecked is set before the callback so the markup shows the new choice.
    /// </summary>
    private async Task HandleChange(bool value)
    {
        IsChecked = value;
        await OnToggle.InvokeAsync(IsChecked);
    }
}
