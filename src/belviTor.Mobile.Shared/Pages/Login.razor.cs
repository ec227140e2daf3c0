/*
 * Serves the root route inside LoginLayout, and its whole content is the LoginPanel component, to
 * which it passes no parameters.
 */
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using belviTor.Mobile.Shared.Layout;
using belviTor.Mobile.Shared.Features.Common.API;
using belviTor.Mobile.Shared.Features.Account;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using belviTor.Mobile.Shared.Components.Account;
using belviTor.Mobile.Shared.Features.Common.API.Responses;

namespace belviTor.Mobile.Shared.Pages;

[Route("/")]
[Layout(typeof(LoginLayout))]
public class Login : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
__builder.OpenComponent<LoginPanel>(0);
__builder.CloseComponent();
    }
}
