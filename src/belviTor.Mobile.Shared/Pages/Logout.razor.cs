/*
 * Logs the user out: stored page states are cleared on init, then after rendering the loader is
 * shown, LogoutUser is called when the auth provider implements ICustomAuthStateProvider, the
 * loader is hidden, and the app navigates to the root.
 */
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Features.Account;
using belviTor.Mobile.Shared.Features.Common.StateManagement;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace belviTor.Mobile.Shared.Pages;

[Route("/logout")]
public class Logout : ComponentBase
{
    private MainLoader? _mainLoader;

    [Inject]
    private NavigationManager NavManager { get; set; }

    [Inject]
    private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    [Inject] public required StateManager StateManager { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Runs before the first render, so states are cleared before logout.
        StateManager.ClearAllStates();
    }
    /// <summary>
    /// firstRender is not checked, so this sequence runs after every render of this page.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        base.OnAfterRender(firstRender);

        _mainLoader?.ShowLoader();

        (AuthenticationStateProvider as ICustomAuthStateProvider)?.LogoutUser();

        _mainLoader?.HideLoader();

        // With replace set to false, the logout address stays in browser history.
        NavManager.NavigateTo("/", forceLoad: false, replace: false);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MainLoader>(0);
        builder.AddComponentReferenceCapture(1, loader => _mainLoader = (MainLoader)loader);
        builder.CloseComponent();
    }
}
