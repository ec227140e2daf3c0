/*
 * Backs a main menu that toggles a hamburger class between "" and "active". It also shows the app
 * version read from the AppVersionCode configuration key, or "-" when that key is absent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using belviTor.Mobile.Localization.Resources;

namespace belviTor.Mobile.Shared.Components.Common.Controls;

public partial class MainMenu
{
    [Inject]
    private IStringLocalizer<CommonRes> Loc { get; set; } = default!;

    [Inject]
    public required IStringLocalizer<CommonRes> LocCommon { get; set; }

    [Inject]
    public required IConfiguration Configuration { get; set; }

    private string hamburgerClass = "";
    private string Version
    {
        get
        {
            return Configuration["AppVersionCode"] ?? "-";
        }
    }

    private void ToggleHamburger()
    {
        hamburgerClass = (hamburgerClass == "" ? "active" : "");
    }
}
