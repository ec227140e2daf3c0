using belviTor.Mobile.Shared.Features.DataWedge.Models;

using Microsoft.AspNetCore.Components;

namespace belviTor.Mobile.Shared.Features.DataWedge.Services;

/// <summary>
/// Interface for DataWedge barcode scanner integration
/// </summary>
public interface IDWScanner
{
    /// <summary>
    /// Handles new scan events from DataWedge
    /// </summary>
    /// <param name="scannerObject">The scanned barcode data</param>
    void OnNewScan(ScannerObject scannerObject);

    /// <summary>
    /// Subscribes to scan events
    /// </summary>
    /// <param name="key">Unique key for the subscriber</param>
    /// <param name="callback">Callback to invoke when scan occurs</param>
    void Subscribe(string key, EventCallback<ScannerObject> callback);

    /// <summary>
    /// Unsubscribes from scan events
    /// </summary>
    /// <param name="key">Unique key of the subscriber to remove</param>
    void Unsubscribe(string key);

    /// <summary>
    /// Mutes all scanner subscriptions except the specified one
    /// </summary>
    /// <param name="key">Key of subscription to keep active</param>
    void MuteAllExcept(string key);

    /// <summary>
    /// Unmutes all scanner subscriptions
    /// </summary>
    void UnmuteAll();
}
