using belviTor.Mobile.Shared.Features.Common.Constants.Enums;
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Platform;
#if ANDROID
using Android.Nfc;
#endif

namespace belviTor.Mobile.Features.Common.Nfc;

/// <inheritdoc/>
public class NfcServiceMocker : INfcService
{

    public void OnNewTagDiscovered(object sender, string tagId)
    {

    }

    public void Subscribe(EventCallback<string> callback)
    {

    }

    public void Unsubscribe()
    {

    }
}
