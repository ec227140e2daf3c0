/*
 * Passes discovered NFC tag ids to a Blazor callback, and Unsubscribe takes no key, so it holds
 * one subscriber at a time.
 */
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Features.Common.Services.Nfc;

public interface INfcService
{
    void OnNewTagDiscovered(object sender, string tagId);

    void Subscribe(EventCallback<string> callback);

    void Unsubscribe();
}
