/*
 * Lays out the login screen: a page div holding main, which renders the page Body followed by a
 * version line. Version reads AppVersionCode from configuration, so a missing key shows "ver. -".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;

namespace belviTor.Mobile.Shared.Layout;

public class LoginLayout : LayoutComponentBase
{
    [Inject] public required IConfiguration Configuration { get; set; }

    private string Version => Configuration["AppVersionCode"] ?? "-";

    /// <summary>
    /// Sequence numbers 0 to 11 mark fixed positions that the renderer uses to diff frames, so they
    /// must stay unique when the markup changes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "page");
        __builder.AddAttribute(2, "b-7iuh5h2rhk");
        __builder.OpenElement(3, "main");
        __builder.AddAttribute(4, "b-7iuh5h2rhk");
        __builder.AddContent(5, Body);
        __builder.AddMarkupContent(6, "\r\n        ");
        __builder.OpenElement(7, "p");
        __builder.AddAttribute(8, "class", "version");
        __builder.AddAttribute(9, "b-7iuh5h2rhk");
        __builder.AddContent(10, "ver. ");
        __builder.AddContent(11, Version);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
