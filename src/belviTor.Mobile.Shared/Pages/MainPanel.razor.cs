/*
 * Renders the home screen as a grid of tiles and sends scanner input to the matching page. On
 * initialization it subscribes to the DataWedge scanner under the component's name, builds the
 * fixed tile list and reads the signed-in user, whose role claims later decide in BuildRenderTree
 * which tiles appear. A scan is matched by prefix to a route, and a task scan first fetches the
 * task details to choose between the grouped and basic views. The loader reference captured while
 * rendering is what the scan handler shows during that lookup, and Dispose removes the
 * subscription under the same name.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Features.Common;
using belviTor.Mobile.Shared.Features.Common.API.Enums;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.Constants;
using belviTor.Mobile.Shared.Features.Common.StateManagement;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using belviTor.Mobile.Shared.Features.Tasks.Dtos;
using belviTor.Mobile.Shared.Features.Tasks.Services;
using belviTor.Mobile.Shared.Layout;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Security.Claims;

namespace belviTor.Mobile.Shared.Pages;

[Authorize]
[Route("/main-panel")]
public sealed class MainPanel : ComponentBase, IDisposable
{
    /// <summary>
    /// Added as an attribute to every element rendered here so the component's scoped stylesheet
    /// rules match them; an element without it loses that styling.
    /// </summary>
    private const string CssScope = "b-g7uqwfl41u";

    [CascadingParameter]
    public required MainLayout MainLayout { get; set; }

    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    public required StateManager StateManager { get; set; }

    [Inject]
    public required AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    [Inject]
    public required IStringLocalizer<CommonRes> CommonLoc { get; set; }

    [Inject]
    public required IStringLocalizer<ProductionTaskRes> ProdTaskLoc { get; set; }

    [Inject]
    public required IDWScanner DWScanner { get; set; }

    [Inject]
    public required Blazored.Toast.Services.IToastService ToastService { get; set; }

    [Inject]
    public required ContextMenuBuilder ContextMenuBuilder { get; set; }

    [Inject]
    public required ITaskHttpService TaskHttpService { get; set; }

    /// <summary>
    /// Tiles in display order. The list is filled before the first await in OnInitializedAsync, so
    /// it is already present when the first render happens.
    /// </summary>
    private IList<PanelItem> _panelItems = new List<PanelItem>();
    private MainLoader? _mainLoader;
    /// <summary>
    /// Null until the authentication state arrives, and HasAccess hides every permission-bound tile
    /// while it is null.
    /// </summary>
    private ClaimsPrincipal? _user;

    protected override void OnAfterRender(bool firstRender)
    {
        // Clears the shared state once per component instance, not on every re-render.
        if (firstRender)
        {
            StateManager.ClearAllStates();
        }

        // Called after every render, not only the first; when TooltipManager is null nothing is
        // shown.
        MainLayout.TooltipManager?.ShowTutorialTooltip("MainPanel", CommonLoc[CommonRes.Tooltip_MainPanel], TimeSpan.FromSeconds(Tooltip.DEFAULT_TOOLTIP_DURATION));

        base.OnAfterRender(firstRender);
    }

    /// <summary>
    /// A tile without RequiredPermission is always shown. Otherwise the user needs a role claim
    /// equal to the enum member's name, e.g. Permissions.Mobile_Paintshop needs the role
    /// "Mobile_Paintshop". During the first render _user is still null, so the Paintshop tile
    /// appears only after the user has loaded and the page renders again.
    /// </summary>
    private bool HasAccess(PanelItem item)
    {
        if (item.RequiredPermission.HasValue)
            return _user?.HasClaim(ClaimTypes.Role, item.RequiredPermission.Value.ToString()) ?? false;

        return true;
    }

    protected override async Task OnInitializedAsync()
    {
        // The key nameof(MainPanel) must match the key passed to Unsubscribe in Dispose. Binding
        // the callback to this component makes Blazor re-render it after each scan is handled.
        DWScanner.Subscribe(nameof(MainPanel), EventCallback.Factory.Create<ScannerObject>(this, OnZebraScan));

        // Three tiles share /storage-units. The Basic and Machine tiles put their PanelItemType
        // into the route as a number, the same form the scan handler builds.
        _panelItems = new List<PanelItem>
        {
            new PanelItem { Name = CommonLoc[CommonRes.TasksList], IconPath = "all.svg", PanelItemType = PanelItemType.Basic, NavigationPage = $"/production-tasks/{(int)PanelItemType.Basic}" },
            new PanelItem { Name = CommonLoc[CommonRes.GroupedTasks], IconPath = "group.png", PanelItemType = PanelItemType.Other, NavigationPage = "/grouped-tasks" },
            new PanelItem { Name = CommonLoc[CommonRes.Paintshop], IconPath = "paintshop.svg", PanelItemType = PanelItemType.Other, NavigationPage = "/paintshop", RequiredPermission = Permissions.Mobile_Paintshop },
            new PanelItem { Name = CommonLoc[CommonRes.Transport], IconPath = "transport.png", PanelItemType = PanelItemType.Other, NavigationPage = "/storage-units" },
            new PanelItem { Name = CommonLoc[CommonRes.StoragePlace], IconPath = "delivery.png", PanelItemType = PanelItemType.Other, NavigationPage = "/storage-units" },
            new PanelItem { Name = CommonLoc[CommonRes.Packaging], IconPath = "packaging.png", PanelItemType = PanelItemType.Other, NavigationPage = "/storage-units" },
            new PanelItem { Name = ProdTaskLoc[ProductionTaskRes.PanelItem_ScanMachine], IconPath = "machineScan.svg", PanelItemType = PanelItemType.Machine, NavigationPage = $"/production-tasks/{(int)PanelItemType.Machine}"},
            new PanelItem { Name = CommonLoc[CommonRes.PanelItem_Picking], IconPath = "picking.png", PanelItemType = PanelItemType.Other, NavigationPage = "/protocols" },
            new PanelItem { Name = ProdTaskLoc[ProductionTaskRes.PanelItem_ScanProduct],  IconPath = "productScan.svg", PanelItemType = PanelItemType.Other, NavigationPage = "/product-details" },
            new PanelItem { Name = CommonLoc[CommonRes.ExtraTask], IconPath = "add_task.svg", PanelItemType = PanelItemType.Other, NavigationPage = "/extra-tasks" }
        };

        var authState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
        _user = authState.User;
        // Inserts the user's "FullName" claim into the localized Welcome_WithName format.
        MainLayout.SetPageTitle(string.Format(CommonLoc[CommonRes.Welcome_WithName], _user?.FindFirst("FullName")!.Value));

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// The prefix checks ignore case, so "TASK-1" and "task-1" both match, and the first branch
    /// that matches wins. The full scanned text, prefix included, goes into the route. Text with no
    /// known prefix is treated as a product identifier.
    /// </summary>
    private async void OnZebraScan(ScannerObject scannerObject)
    {
        if (scannerObject.Data.StartsWith("task-", StringComparison.CurrentCultureIgnoreCase))
        {
            // Only the task branch calls the server. The loader is shown for the duration of that
            // lookup, and the scanned text is sent as the request's GUID value.
            _mainLoader?.ShowLoader();
            var taskDetailsResult = await TaskHttpService.GetTaskDetailsAsync(new GetByGuidRequest(scannerObject.Data));
            _mainLoader?.HideLoader();

            // When the lookup returns no value, the scan is dropped without navigating.
            if (taskDetailsResult?.Value is not null)
            {
                // A task that belongs to a group opens in the grouped view under its GroupId. For
                // example, "task-7" with GroupId g goes to /grouped-tasks/g/task-7, and without a
                // group it goes to the basic task list.
                if (taskDetailsResult.Value.TaskGroup is not null)
                {
                    NavigationManager.NavigateTo($"/grouped-tasks/{taskDetailsResult.Value.GroupId}/{scannerObject.Data}");
                }
                else
                {
                    NavigationManager.NavigateTo($"/production-tasks/{(int)PanelItemType.Basic}/{scannerObject.Data}");
                }
            }
        }
        else if (scannerObject.Data.StartsWith("mach-", StringComparison.CurrentCultureIgnoreCase))
        {
            NavigationManager.NavigateTo($"/production-tasks/{(int)PanelItemType.Machine}/{scannerObject.Data}");
        }
        else if (scannerObject.Data.StartsWith("trs-", StringComparison.CurrentCultureIgnoreCase))
        {
            NavigationManager.NavigateTo($"/storage-units/{scannerObject.Data}");
        }
        else if (scannerObject.Data.StartsWith("hold-", StringComparison.CurrentCultureIgnoreCase))
        {
            NavigationManager.NavigateTo($"/storage-units/{scannerObject.Data}");
        }
        else if (scannerObject.Data.StartsWith("pack-", StringComparison.CurrentCultureIgnoreCase))
        {
            NavigationManager.NavigateTo($"/storage-units/{scannerObject.Data}");
        }
        else
        {
            // Escaping keeps the whole code in one route segment, e.g. "A/B 1" becomes
            // "A%2FB%201".
            string encodedProductId = Uri.EscapeDataString(scannerObject.Data);
            NavigationManager.NavigateTo($"/product-details/{encodedProductId}");
        }
    }

    private void NavigateTo(PanelItem item)
    {
        NavigationManager.NavigateTo(item.NavigationPage);
    }

    /// <summary>
    /// Removes the subscription made in OnInitializedAsync, using the same key.
    /// </summary>
    public void Dispose()
    {
        DWScanner.Unsubscribe(nameof(MainPanel));
    }

    /// <summary>
    /// The integers passed to builder are sequence positions used when diffing renders. They stay
    /// fixed per call site, so every tile in the loop reuses 9 through 22.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainLoader>(0);
        // Stores the rendered MainLoader in _mainLoader. Before this runs, the scan handler's
        // loader calls are skipped by their null checks.
        builder.AddComponentReferenceCapture(1, loader => _mainLoader = (MainLoader)loader);
        builder.CloseComponent();
        builder.AddMarkupContent(2, "\r\n\r\n");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "mainPanel");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mainPanel__buttons");
        builder.AddAttribute(8, CssScope);

        foreach (var item in _panelItems)
        {
            if (!HasAccess(item))
                continue;

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "machine");
            // Each foreach iteration has its own item variable, so every tile's click navigates to
            // that tile's own page.
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NavigateTo(item)));
            builder.AddAttribute(12, CssScope);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "icon");
            builder.AddAttribute(15, CssScope);

            builder.OpenElement(16, "img");
            builder.AddAttribute(17, "src", item.IconPath);
            builder.AddAttribute(18, CssScope);
            builder.CloseElement();

            builder.AddMarkupContent(19, "\r\n                        ");

            builder.OpenElement(20, "p");
            builder.AddAttribute(21, CssScope);
            builder.AddContent(22, item.Name);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
