/*
 * Frames pages with a top bar holding the context menu, a menu-or-back control and the title,
 * followed by the page Body and a shared tooltip. It passes itself down as a cascading value, so
 * descendants can set the title and reach ContextMenu and TooltipManager. Context menu changes
 * arrive as ContextMenuBuilder events and go to the captured ContextMenu component. The order of
 * steps matters: the user is read in OnInitializedAsync, component references are captured during
 * render, and OnAfterRender, which runs after both, builds TooltipManager from them.
 */
using System.Collections;
using System.Security.Claims;
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using belviTor.Mobile.Shared.Components.Common.Controls;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API;
using belviTor.Mobile.Shared.Features.Common.API.Responses;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using belviTor.Mobile.Shared.Features.DataWedge;
using belviTor.Mobile.Shared.Features.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Task = System.Threading.Tasks.Task;

namespace belviTor.Mobile.Shared.Layout;

public class MainLayout : LayoutComponentBase
{
    [Inject] public required IConfiguration Configuration { get; set; }
    [Inject] public required NavigationManager NavigationManager { get; set; }
    [Inject] public required ContextMenuBuilder ContextMenuBuilder { get; set; }
    [Inject] public required AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    /// <summary>
    /// Null until the first OnAfterRender; after every render it is replaced by a new instance
    /// carrying the current worker id.
    /// </summary>
    public TooltipManager TooltipManager = null!;

    private string title = string.Empty;

    public ContextMenu ContextMenu => contextMenu;

    private ContextMenu contextMenu = null!;

    private DynamicTooltip dynamicTooltip = null!;

    private string Version => Configuration["AppVersionCode"] ?? "-";

    private ClaimsPrincipal _user = null!;
    /// <summary>
    /// Stays 0 when the WorkerId claim is missing or not an integer.
    /// </summary>
    private int _workerId = 0;

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Handlers are attached before any render, so events raised before contextMenu is captured
        // find it null and their items are dropped.
        ContextMenuBuilder.MenuItemAdded += OnMenuItemAdded;
        ContextMenuBuilder.MenuItemsAdded += OnMenuItemsAdded;
        ContextMenuBuilder.MenuItemsCleared += OnMenuItemsCleared;
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        _user = authState.User;
        await base.OnInitializedAsync();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // A claim value of 17 sets _workerId to 17; if the claim is missing, TryParse gets null,
        // fails, and the previous value is kept.
        if (int.TryParse(_user?.FindFirst("WorkerId")?.Value, out int workerId))
        {
            _workerId = workerId;
        }

        // dynamicTooltip is captured during render, so it is available here; code that reads
        // TooltipManager before the first render finishes gets null.
        TooltipManager = new TooltipManager(dynamicTooltip, _workerId);
        base.OnAfterRender(firstRender);
    }

    /// <summary>
    /// With refreshState false, the new title appears only when the layout next renders for some
    /// other reason.
    /// </summary>
    public void SetPageTitle(string pageTitle, bool refreshState = true)
    {
        title = pageTitle;

        if (refreshState)
            StateHasChanged();
    }

    /// <summary>
    /// Passes the item's icon, title and action to the context menu; the null check drops items
    /// that arrive before the menu is captured.
    /// </summary>
    private void OnMenuItemAdded(ContextMenu.MenuItem menuItem)
    {
        contextMenu?.AddMenuItem(menuItem.Icon, menuItem.Title, menuItem.Action);
    }

    private void OnMenuItemsAdded(IEnumerable<ContextMenu.MenuItem> menuItems)
    {
        foreach (var menuItem in menuItems)
        {
            contextMenu?.AddMenuItem(menuItem.Icon, menuItem.Title, menuItem.Action);
        }
    }

    private void OnMenuItemsCleared()
    {
        contextMenu?.ClearMenuItems();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "page");
        __builder.AddAttribute(2, "b-gouy7ai7lx");
        // AuthorizeView shows this content only to an authorized user, so the toasts, theme,
        // popovers and top bar are absent otherwise.
        __builder.OpenComponent<AuthorizeView>(3);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment<AuthenticationState>)(context => __builder2 =>
        {
            // Toast host: no icons by default, a thumbs-up class for success toasts, bottom center
            // placement, a progress bar, and a Timeout of 5.
            __builder2.OpenComponent<Blazored.Toast.BlazoredToasts>(5);
            __builder2.AddComponentParameter(6, "IconType", IconType.None);
            __builder2.AddComponentParameter(7, "SuccessIcon", "fa fa-thumbs-up");
            __builder2.AddComponentParameter(8, "Position", ToastPosition.BottomCenter);
            __builder2.AddComponentParameter(9, "ShowProgressBar", true);
            __builder2.AddComponentParameter(10, "Timeout", 5);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\r\n\r\n        ");
            __builder2.OpenComponent<MudBlazor.MudThemeProvider>(12);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n        ");
            __builder2.OpenComponent<MudBlazor.MudPopoverProvider>(14);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(15, "\r\n\r\n        ");
            __builder2.OpenElement(16, "div");
            __builder2.AddAttribute(17, "class", "topbar");
            __builder2.AddAttribute(18, "b-gouy7ai7lx");
            __builder2.OpenComponent<ContextMenu>(19);
            __builder2.AddComponentReferenceCapture(20, value => contextMenu = (ContextMenu)value);
            __builder2.CloseComponent();
            // Case-insensitive substring test on the full URI: a path with /Main-Panel/ shows
            // MainMenu, and any other route shows Arrow.
            if (NavigationManager.Uri.Contains("main-panel", StringComparison.CurrentCultureIgnoreCase))
            {
                __builder2.OpenComponent<MainMenu>(21);
                __builder2.CloseComponent();
            }
            else
            {
                __builder2.OpenComponent<Arrow>(22);
                __builder2.CloseComponent();
            }
            __builder2.OpenElement(23, "div");
            __builder2.AddAttribute(24, "class", "title");
            __builder2.AddAttribute(25, "b-gouy7ai7lx");
            __builder2.OpenElement(26, "p");
            __builder2.AddAttribute(27, "b-gouy7ai7lx");
            __builder2.AddContent(28, title);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(29, "\r\n\r\n    ");
        // Cascades this layout to Body and the tooltip; it sits outside AuthorizeView, so Body
        // renders whether or not the user is authorized.
        __builder.OpenComponent<CascadingValue<MainLayout>>(30);
        __builder.AddComponentParameter(31, "Value", this);
        __builder.AddComponentParameter(32, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(33, "main");
            __builder2.AddAttribute(34, "b-gouy7ai7lx");
            __builder2.AddContent(35, Body);
            __builder2.AddMarkupContent(36, "\r\n            ");
            __builder2.OpenComponent<DynamicTooltip>(37);
            __builder2.AddComponentReferenceCapture(38, value => dynamicTooltip = (DynamicTooltip)value);
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.AddMarkupContent(39, "\r\n\r\n");
        // Error panel that Blazor's script reveals on an unhandled error, with reload and dismiss
        // controls.
        __builder.AddMarkupContent(40, "<div id=\"blazor-error-ui\" data-nosnippet b-gouy7ai7lx>\r\n    An unhandled error has occurred.\r\n    <a href=\".\" class=\"reload\" b-gouy7ai7lx>Reload</a>\r\n    <span class=\"dismiss\" b-gouy7ai7lx>🗙</span></div>");
    }
}
