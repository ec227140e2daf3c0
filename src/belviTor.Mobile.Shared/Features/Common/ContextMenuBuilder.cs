/*
 * Relays context menu requests to whatever subscribes to its three events; it keeps no items
 * itself and only forwards each call as an event.
 */
using belviTor.Mobile.Shared.Components.Common.Controls;

namespace belviTor.Mobile.Shared.Features.Common;

public class ContextMenuBuilder
{
    public event Action<ContextMenu.MenuItem>? MenuItemAdded;
    public event Action<IEnumerable<ContextMenu.MenuItem>>? MenuItemsAdded;
    public event Action? MenuItemsCleared;

    public void AddMenuItem(string icon, string title, Action action)
    {
        var menuItem = new ContextMenu.MenuItem
        {
            Icon = icon,
            Title = title,
            Action = action
        };

        // With no subscriber attached, this call does nothing and the item is dropped.
        MenuItemAdded?.Invoke(menuItem);
    }

    public void AddMenuItems(IEnumerable<ContextMenu.MenuItem> menuItems)
    {
        MenuItemsAdded?.Invoke(menuItems);
    }

    public void ClearMenuItems()
    {
        MenuItemsCleared?.Invoke();
    }
}
