/*
 * The top bar's back arrow on every page but the main panel: goes one step back in the history.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace belviTor.Mobile.Shared.Components.Common.Controls;
public partial class Arrow : ComponentBase
{
    [Inject]
    public required IJSRuntime JSRuntime { get; set; }

    private async Task GoBackAsync()
    {
        await JSRuntime.InvokeVoidAsync("history.back");
    }
}
