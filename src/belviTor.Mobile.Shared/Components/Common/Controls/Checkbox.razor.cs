/*
 * One labelled tick box; a change passes the new value to OnToggle.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Components.Common.Controls;
public partial class Checkbox : ComponentBase
{
    private readonly string _id = Guid.NewGuid().ToString("N");

    [Parameter]
    public string Label { get; set; } = string.Empty;

    [Parameter]
    public bool IsChecked { get; set; }

    [Parameter]
    public EventCallback<bool> OnToggle { get; set; }

    private async Task HandleChange(ChangeEventArgs e)
    {
        IsChecked = e.Value is true;
        await OnToggle.InvokeAsync(IsChecked);
    }
}
