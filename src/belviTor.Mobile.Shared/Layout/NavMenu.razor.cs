/*
 * Renders, for authorized users only, a checkbox toggler and a navigation panel whose single entry
 * is a logout link with localized text.
 */
using belviTor.Mobile.Localization.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;

namespace belviTor.Mobile.Shared.Layout;

public class NavMenu : ComponentBase
{
    [Inject]
    private IStringLocalizer<CommonRes> Loc { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<AuthorizeView>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment<AuthenticationState>)(context => __builder2 =>
        {
            // The navbar-toggler class is the selector that the panel's inline onclick script
            // looks up.
            __builder2.AddMarkupContent(2, "<input type=\"checkbox\" title=\"Navigation menu\" class=\"navbar-toggler\" b-vb2g2zwi2e>\r\n\r\n    ");
            __builder2.OpenElement(3, "div");
            __builder2.AddAttribute(4, "class", "nav-scrollable");
            // Any click inside the panel, including one on the logout link, clicks the checkbox
            // and toggles it.
            __builder2.AddAttribute(5, "onclick", "document.querySelector('.navbar-toggler').click()");
            __builder2.AddAttribute(6, "b-vb2g2zwi2e");
            __builder2.OpenElement(7, "nav");
            __builder2.AddAttribute(8, "class", "flex-column");
            __builder2.AddAttribute(9, "b-vb2g2zwi2e");
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "nav-item px-3");
            __builder2.AddAttribute(12, "b-vb2g2zwi2e");
            __builder2.OpenComponent<NavLink>(13);
            __builder2.AddComponentParameter(14, "class", "nav-link");
            __builder2.AddComponentParameter(15, "href", "/logout");
            // NavLinkMatch.All marks the link active only when the whole current URL matches
            // /logout, not when a path merely starts with it.
            __builder2.AddComponentParameter(16, "Match", NavLinkMatch.All);
            __builder2.AddAttribute(17, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.AddMarkupContent(18, "<span class=\"bi bi-box-arrow-right-nav-menu\" aria-hidden=\"true\" b-vb2g2zwi2e></span> ");
                // The text comes from the CommonRes resources for the current UI culture;
                // IStringLocalizer falls back to the key name when an entry is missing.
                __builder3.AddContent(19, Loc[CommonRes.Logout]);
            }));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
