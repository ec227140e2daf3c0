/*
 * Holds at most one tag callback: Subscribe replaces the previous one, Unsubscribe resets it to
 * Empty, and discovered tag ids reach it only while it has a delegate.
 */
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Platforms.Android;

public class NfcService : INfcService
{
    private EventCallback<string> OnNewTagScanned;

    public void Subscribe(EventCallback<string> callback)
    {
        OnNewTagScanned = callback;
    }

    public void Unsubscribe()
    {
        OnNewTagScanned = EventCallback<string>.Empty;
    }

    public void OnNewTagDiscovered(object? sender, string? tagId)
    {
        if (OnNewTagScanned.HasDelegate)
        {
            _ = OnNewTagScanned.InvokeAsync(tagId);
        }
    }
}
