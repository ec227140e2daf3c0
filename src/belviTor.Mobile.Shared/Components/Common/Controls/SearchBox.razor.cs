/*
 * Holds the text bound to the search input and passes it to OnSearch when the search button is
 * pressed. Clearing empties the text and searches at once, so the parent receives an empty string.
 */
using belviTor.Mobile.Localization.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Components.Common.Controls;
public partial class SearchBox : ComponentBase
{
    private string SearchText { get; set; } = string.Empty;
    [Parameter]
    public required string Placeholder { get; set; }

    [Parameter]
    public EventCallback<string> OnSearch { get; set; }

    [Inject]
    public required IStringLocalizer<CommonRes> CommonLoc { get; set; }

    private async Task OnSearchClickAsync()
    {
        await OnSearch.InvokeAsync(SearchText);
    }
    private async Task Clear()
    {
        SearchText = string.Empty;
        await OnSearchClickAsync();
    }
}
