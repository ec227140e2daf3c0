/*
 * Reads Android device identity: the secure Android ID through the current activity's content
 * resolver, and a readable name built from manufacturer, model and the user-set device name.
 */
using Android.Content;
using belviTor.Mobile.Shared.Features.Common.Services.DeviceIdentification;
using System;
using System.Text;

namespace belviTor.Mobile.Platforms.Android
{
    public class DeviceService : IDeviceService
    {
        public string GetDeviceIdentifier()
        {
            return global::Android.Provider.Settings.Secure.GetString(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId) ?? String.Empty;
        }

        public string GetDeviceName()
        {
            var result = String.Empty;

            var manufacturer = global::Android.OS.Build.Manufacturer ?? "-";
            var model = global::Android.OS.Build.Model ?? "-";
            var name = global::Android.Provider.Settings.Global.GetString(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.ContentResolver, global::Android.Provider.Settings.Global.DeviceName);

            // Avoids repeating the maker: manufacturer "Maker" with model "Maker T5" gives "Maker
            // T5", and with model "T5" also gives "Maker T5".
            if (model.StartsWith(manufacturer, StringComparison.CurrentCultureIgnoreCase))
            {
                result = model;
            }
            else
            {
                result = manufacturer + " " + model;
            }

            if (!String.IsNullOrWhiteSpace(name))
            {
                result = "(" + name + ") " + result;
            }

            return result;
        }
    }
}
