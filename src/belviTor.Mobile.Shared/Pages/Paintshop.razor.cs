/*
 * Shows the paint shop page as two tabs, one holding the pending task list and one the queue, and
 * adds a close-queue command to the shared context menu. The menu command opens the confirmation
 * dialog captured while rendering, and only a Yes answer calls the paint shop service. The outcome
 * of that call is reported as a toast. Initialization also sets the page title, hides the layout
 * tooltip and reads the current user.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Dialogs;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Components.Tasks;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Paintshop.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Security.Claims;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Route("/paintshop")]
public sealed class Paintshop : ComponentBase
{
    /// <summary>
    /// Put on each element rendered here so the component's scoped stylesheet rules apply to it.
    /// </summary>
    private const string CssScope = "b-ni2ct3p34b";

    /// <summary>
    /// Inner SVG markup that MudBlazor draws as the pending tab's icon.
    /// </summary>
    private const string PendingTabIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><path d=\"M14,2H6C4.9,2,4.01,2.9,4.01,4L4,20c0,1.1,0.89,2,1.99,2H18c1.1,0,2-0.9,2-2V8L14,2z M10.94,18L7.4,14.46l1.41-1.41 l2.12,2.12l4.24-4.24l1.41,1.41L10.94,18z M13,9V3.5L18.5,9H13z\"/></g>";

    private const string QueueTabIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm16-4H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-1 9h-4v4h-2v-4H9V9h4V5h2v4h4v2z\"/>";

    [CascadingParameter]
    public required MainLayout MainLayout { get; set; }

    [Inject]
    public required AuthenticationStateProvider AuthStateProvider { get; set; }

    [Inject]
    public required IStringLocalizer<CommonRes> LocalizerCommon { get; set; }

    [Inject]
    public required Blazored.Toast.Services.IToastService ToastService { get; set; }

    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    public required ContextMenuBuilder ContextMenuBuilder { get; set; }

    [Inject]
    public required IPaintshopHttpService PaintshopHttpService { get; set; }

    private ClaimsPrincipal? _currentUser;
    private MainLoader? _mainLoader;
    private YesNoDialog? _yesNoDialog;

    protected override void OnInitialized()
    {
        // OnInitialized runs before OnInitializedAsync, so the menu item is added before any
        // awaited work begins. The item's action is ShowCloseQueueDialog.
        ContextMenuBuilder?.AddMenuItem("do_not_disturb_on", LocalizerCommon[CommonRes.CloseQueue], ShowCloseQueueDialog);
        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        MainLayout.SetPageTitle(LocalizerCommon[CommonRes.Paintshop]);
        // When TooltipManager is null, the conditional access skips hiding the tooltip.
        MainLayout.TooltipManager?.Tooltip.HideTooltip();
        var authState = await AuthStateProvider.GetAuthenticationStateAsync();
        // A null authentication state leaves _currentUser null.
        _currentUser = authState?.User;
        await base.OnInitializedAsync();
    }

    private void ShowCloseQueueDialog()
    {
        // _yesNoDialog is set only after the first render; if the menu item is used before then,
        // the call is skipped. Yes runs CloseQueueAsync, and No does nothing.
        _yesNoDialog?.ShowDialog(LocalizerCommon[CommonRes.Msg_CloseQueueConfirmation], async () => await CloseQueueAsync(), () => { });
    }

    private async Task CloseQueueAsync()
    {
        var request = new CloseQueueRequest();
        var result = await PaintshopHttpService.CloseQueueAsync(request);

        // A failure shows the service's ErrorMessage, or the localized generic API message when
        // that is null.
        if (result.IsSuccess)
            ToastService.ShowSuccess(LocalizerCommon[CommonRes.Msg_QueueClosed]);
        else
            ToastService.ShowError(result.ErrorMessage ?? LocalizerCommon[CommonRes.Error_GenericApiMessage]);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainLoader>(0);
        builder.AddComponentReferenceCapture(1, loader => _mainLoader = (MainLoader)loader);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n");

        builder.OpenComponent<YesNoDialog>(3);
        // Stores the dialog instance that ShowCloseQueueDialog opens.
        builder.AddComponentReferenceCapture(4, dialog => _yesNoDialog = (YesNoDialog)dialog);
        builder.CloseComponent();
        builder.AddMarkupContent(5, "\r\n\r\n");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "paintsTabs");
        builder.AddAttribute(8, CssScope);

        builder.OpenComponent<MudTabs>(9);
        builder.AddComponentParameter(10, "Outlined", true);
        builder.AddComponentParameter(11, "Centered", true);
        builder.AddComponentParameter(12, "HideSlider", true);
        builder.AddComponentParameter(13, "AlwaysShowScrollButtons", false);
        // Keeps both tab panels rendered while hidden, so the list components are not recreated on
        // each tab switch.
        builder.AddComponentParameter(14, "KeepPanelsAlive", true);
        // Holds the two tab panels; each panel's own fragment renders a single list component
        // without parameters.
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(tabs =>
        {
            tabs.OpenComponent<MudTabPanel>(16);
            tabs.AddComponentParameter(17, "Text", "Oczekujące");
            tabs.AddComponentParameter(18, "Icon", PendingTabIcon);
            tabs.AddAttribute(19, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<PaintshopTasksList>(20);
                panel.CloseComponent();
            }));
            tabs.CloseComponent();
            tabs.AddMarkupContent(21, "\r\n        ");

            tabs.OpenComponent<MudTabPanel>(22);
            tabs.AddComponentParameter(23, "Text", "Kolejka");
            tabs.AddComponentParameter(24, "Icon", QueueTabIcon);
            tabs.AddAttribute(25, "ChildContent", (RenderFragment)(panel =>
            {
                panel.OpenComponent<PaintshopQueue>(26);
                panel.CloseComponent();
            }));
            tabs.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
