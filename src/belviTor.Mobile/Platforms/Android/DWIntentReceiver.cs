/*
 * Turns each scanner broadcast into a ScannerObject holding the label type and the data string. It
 * passes that object to the IDWScanner singleton, which fans it out to its subscribers.
 */
using Android.App;
using Android.Content;
using Android.OS;
using belviTor.Mobile.Shared.Features.DataWedge.Models;
using belviTor.Mobile.Shared.Features.DataWedge.Services;
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;

namespace belviTor.Mobile.Platforms.Android
{
    [BroadcastReceiver(Enabled = true, Exported = true), IntentFilter(new[] { "pl.syvibex.belvitor.mobile.DW" })]
    public class DWIntentReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context? context, Intent? intent)
        {
            // Broadcasts without extras carry no scan data and are ignored.
            if (context == null || intent?.Extras == null)
            {
                return;
            }

            IDWScanner? service = IPlatformApplication.Current!.Services.GetRequiredService<IDWScanner>();

            var barcodeType = intent.GetStringExtra("com.symbol.datawedge.label_type") ?? string.Empty;
            // The data is lowercased, so "ABC-12" arrives as "abc-12"; a missing type or missing
            // data becomes an empty string.
            var barcodeValue = intent.GetStringExtra("com.symbol.datawedge.data_string")?.ToLower() ?? string.Empty;
            var scannerObject = new ScannerObject(barcodeType, barcodeValue);

            Debug.WriteLine($"Output Type: {barcodeType}");
            Debug.WriteLine($"Output Data: {barcodeValue}");
            service.OnNewScan(scannerObject);
        }
    }
}
