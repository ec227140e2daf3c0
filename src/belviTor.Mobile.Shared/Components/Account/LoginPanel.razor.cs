/*
 * Signs a worker in from an NFC badge scan. On start it subscribes to tag scans. Each scanned tag
 * is sent as a card login together with the device identifier and name. A successful result goes
 * to the authentication state provider, and the panel then moves to the main panel. A failure
 * hides the loader and shows a message instead. Dispose removes the scan subscription.
 */
using belviTor.Mobile.Localization.Resources;
using belviTor.Mobile.Shared.Components.Common.Loaders;
using belviTor.Mobile.Shared.Features.Account;
using belviTor.Mobile.Shared.Features.Account.Services;
using belviTor.Mobile.Shared.Features.Common.API.Requests;
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using belviTor.Mobile.Shared.Features.Common.Services.DeviceIdentification;
using belviTor.Mobile.Shared.Features.Common.Services.WebSocket;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace belviTor.Mobile.Shared.Components.Account;
public sealed partial class LoginPanel : ComponentBase, IDisposable
{
    private string _errorMsg = string.Empty;
    private MainLoader _mainLoader;
    [Inject]
    public required IStringLocalizer<AccountRes> Loc { get; set; }
    [Inject]
    public required AuthenticationStateProvider AuthenticationStateProvider { get; set; }

    [Inject]
    public required IAccountHttpService AccountHttpService { get; set; }

    [Inject]
    public required INfcService NfcService { get; set; }

    [Inject]
    public required ILogger<LoginPanel> Logger { get; set; }

    [Inject]
    public required NavigationManager NavigationManager { get; set; }

    [Inject]
    public required IDeviceService DeviceService { get; set; }

    [Inject]
    public required IWebSocketService WebSocketService { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Paired with Unsubscribe in Dispose, so scans stop reaching the panel once it is
        // disposed.
        NfcService.Subscribe(EventCallback.Factory.Create<string>(this, OnNfcTagScanned));
    }

    protected override async Task OnInitializedAsync()
    {
    }

    private async void OnNfcTagScanned(string tagId)
    {
        _mainLoader.ShowLoader();

        var login = await AccountHttpService.LoginAsync(new CardLoginRequest
        {
            CardNumber = tagId,
            DeviceIdentifier = DeviceService.GetDeviceIdentifier(),
            DeviceName = DeviceService.GetDeviceName(),
        });

        // A null result gets the generic failure text. StateHasChanged is needed because this
        // handler runs outside a normal UI event.
        if (login is null)
        {
            _mainLoader.HideLoader();
            _errorMsg = Loc[AccountRes.Login_LoginFailedGenericMsg];
            StateHasChanged();

            return;
        }

        if (!login.IsSuccess)
        {
            _mainLoader.HideLoader();
            // The message from the login result is preferred, and the localized generic text is
            // used only when that message is null.
            _errorMsg = login.ErrorMessage ?? Loc[AccountRes.Login_LoginFailedGenericMsg];
            StateHasChanged();

            return;
        }

        (AuthenticationStateProvider as ICustomAuthStateProvider)?.AuthenticateUser(login);
        // Task change notifications are for a signed-in worker, so the task hub connects now.
        _ = WebSocketService.StartAsync();
        _mainLoader.HideLoader();
        // Navigation happens whether or not the provider implements ICustomAuthStateProvider,
        // because the cast above is null-conditional.
        NavigationManager.NavigateTo("/main-panel", forceLoad: false, replace: false);
    }

    public void Dispose()
    {
        NfcService.Unsubscribe();
    }
}
