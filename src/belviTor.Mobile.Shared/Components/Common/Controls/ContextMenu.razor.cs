/*
 * Backs a context menu with three pieces of state: a hamburger open/closed toggle, an app version
 * read from configuration, and a list of menu items. Other code fills or empties that list through
 * the public methods, and each change forces a re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Features.Printing;

namespace belviTor.Mobile.Shared.Components.Common.Controls;

public partial class ContextMenu
{
    /// <summary>
    /// Icon and Title default to empty and Action to a no-op, so an item built without them still
    /// renders and can be clicked.
    /// </summary>
    public sealed class MenuItem
    {
        public string Icon { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public Action Action { get; set; } = () => { };
    }
    [Inject]
    private IStringLocalizer<CommonRes> Loc { get; set; } = default!;
    private List<MenuItem> MenuItems { get; set; } = new();
    [Inject]
    public required IStringLocalizer<CommonRes> LocCommon { get; set; }
    /// <summary>
    /// Holds either "" (closed) or "active" (open), and ToggleHamburger flips it between the two.
    /// </summary>
    private string hamburgerClass = "";
    [Inject]
    public required IPrintService PrintService { get; set; }
    [Inject]
    public required IConfiguration Configuration { get; set; }
    private string Version
    {
        get
        {
            // Falls back to "-" when the AppVersionCode key is missing.
            return Configuration["AppVersionCode"] ?? "-";
        }
    }

    private void ToggleHamburger()
    {
        hamburgerClass = (hamburgerClass == "" ? "active" : "");
    }

    public void AddMenuItem(string icon, string title, Action action)
    {
        MenuItems.Add(new MenuItem
        {
            Icon = icon,
            Title = title,
            Action = action
        });

        // Needed because callers invoke this from outside the component's own event handlers,
        // which would otherwise not trigger a re-render.
        StateHasChanged();
    }

    public void AddMenuItems(IEnumerable<MenuItem> menuItems)
    {
        // Duplicates are not filtered, so adding the same item twice lists it twice.
        MenuItems.AddRange(menuItems);
        StateHasChanged();
    }

    public void ClearMenuItems()
    {
        MenuItems.Clear();
        StateHasChanged();
    }
}
