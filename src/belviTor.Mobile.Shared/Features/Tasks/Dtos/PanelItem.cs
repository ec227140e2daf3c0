/*
 * Describes a panel entry: its name, icon path, item type, target page and an optional permission
 * it requires.
 */
using belviTor.Mobile.Shared.Features.Common.API.Enums;

namespace belviTor.Mobile.Shared.Features.Tasks.Dtos;

public class PanelItem
{
    public required string Name { get; set; }

    public required string IconPath { get; set; }

    public required PanelItemType PanelItemType { get; set; }

    public required string NavigationPage { get; set; }

    public Permissions? RequiredPermission { get; set; }
}
