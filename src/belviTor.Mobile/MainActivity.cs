/*
 * Hosts the MAUI app on Android and bridges two hardware inputs into shared services. NFC tag
 * intents arrive either as the launch intent or later through OnNewIntent; each is turned into a
 * hex tag id and handed to the resolved INfcService. At creation the activity also broadcasts
 * commands that create and configure a barcode scanner profile whose output is a broadcast intent.
 * After creation it registers a DWIntentReceiver for that intent action, and it unregisters that
 * receiver when the activity is destroyed.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.OS;
using Android.Util;
using Android.Webkit;
using belviTor.Mobile.Shared.Features.Common.Services.Nfc;
using System;
using System.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;

namespace belviTor.Mobile
{
    /// <summary>
    /// SingleTask launch mode keeps one instance, so a tag scanned while the app runs reaches
    /// OnNewIntent instead of starting another activity; the listed configuration changes are
    /// handled without recreating the activity.
    /// </summary>
    [Activity(
        Theme = "@style/Maui.SplashTheme",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density,
        LaunchMode = LaunchMode.SingleTask,
        Exported = true)]
    [IntentFilter(new[] { NfcAdapter.ActionTagDiscovered },
     Categories = new[] { Intent.CategoryDefault })]
    public class MainActivity : MauiAppCompatActivity
    {
        private INfcService? _nfcService;
        // Assigned in OnPostCreate and unregistered in OnDestroy; both calls must use the same
        // instance.
        private Platforms.Android.DWIntentReceiver _dwIntentReceiver;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The service is resolved before HandleNfcIntent because the activity may have been
            // launched through the tag-discovered intent filter, in which case the launch intent
            // already carries a tag.
            _nfcService = IPlatformApplication.Current!.Services.GetRequiredService<INfcService>();
            HandleNfcIntent(Intent);
            CreateDefaultDataWedgeProfile();
            ConfigureDataWedgeProfileApps();
        }

        protected override void OnPostCreate(Bundle? savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            RegisterDataWedgeReceiver();
        }

        protected override void OnDestroy()
        {
            UnregisterReceiver(_dwIntentReceiver);
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            HandleNfcIntent(intent);
        }

        private void HandleNfcIntent(Intent? intent)
        {
            if (intent?.Action == NfcAdapter.ActionTagDiscovered)
            {
                // From API 33 (Tiramisu) the typed GetParcelableExtra overload is used; older
                // versions only have the untyped one, so its result is cast.
                var tag = (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                           ? intent.GetParcelableExtra(NfcAdapter.ExtraTag, Java.Lang.Class.FromType(typeof(Tag))) as Tag
                           : intent.GetParcelableExtra(NfcAdapter.ExtraTag) as Tag;

                if (tag != null)
                {
                    // Tag id bytes become uppercase hex with no separators; for example, bytes 04
                    // A1 3F give "04A13F".
                    var tagId = Convert.ToHexString(tag.GetId());
                    _nfcService?.OnNewTagDiscovered(sender: null, tagId: tagId);
                }
            }
        }

        private void CreateDefaultDataWedgeProfile()
        {
            var createProfileIntent = new Intent();
            createProfileIntent.SetAction("com.symbol.datawedge.api.ACTION");
            createProfileIntent.PutExtra("com.symbol.datawedge.api.CREATE_PROFILE", "belviTor-Profile");
            SendBroadcast(createProfileIntent);
            Log.Debug("MainActivity", "CreateDefaultDataWedgeProfile: Profile creation intent sent.");
        }

        private void ConfigureDataWedgeProfileApps()
        {
            var profileBundle = new Bundle();
            profileBundle.PutString("PROFILE_NAME", "belviTor-Profile");
            // UPDATE mode changes the profile that CreateDefaultDataWedgeProfile asks to create,
            // which is why OnCreate sends the create broadcast first.
            profileBundle.PutString("CONFIG_MODE", "UPDATE");

            var appConfig = new Bundle();
            appConfig.PutString("PACKAGE_NAME", this.PackageName);
            // The wildcard binds every activity of this package to the profile.
            appConfig.PutStringArray("ACTIVITY_LIST", new[] { "*" });
            profileBundle.PutParcelableArray("APP_LIST", new[] { appConfig });

            var pluginConfig = new Bundle();
            pluginConfig.PutString("PLUGIN_NAME", "INTENT");
            pluginConfig.PutString("RESET_CONFIG", "true");

            var paramList = new Bundle();
            paramList.PutString("intent_output_enabled", "true");
            // This action must match the one RegisterDataWedgeReceiver filters on; otherwise scans
            // are broadcast but never received.
            paramList.PutString("intent_action", "pl.syvibex.belvitor.mobile.DW");
            paramList.PutString("intent_category", "android.intent.category.DEFAULT");
            paramList.PutString("intent_delivery", "2");

            pluginConfig.PutBundle("PARAM_LIST", paramList);
            profileBundle.PutBundle("PLUGIN_CONFIG", pluginConfig);

            var configureProfileIntent = new Intent();
            configureProfileIntent.SetAction("com.symbol.datawedge.api.ACTION");
            configureProfileIntent.PutExtra("com.symbol.datawedge.api.SET_CONFIG", profileBundle);
            SendBroadcast(configureProfileIntent);
            Log.Debug("MainActivity", "ConfigureDataWedgeProfileApps: Profile apps configuration intent sent.");
        }

        private void RegisterDataWedgeReceiver()
        {
            _dwIntentReceiver = new Platforms.Android.DWIntentReceiver();
            var filter = new IntentFilter();
            filter.AddCategory(Intent.CategoryDefault);
            filter.AddAction("pl.syvibex.belvitor.mobile.DW");
            filter.AddAction("com.zebra.sensors");
            // From API 33 the overload with receiver flags is used, and Exported lets broadcasts
            // sent by other apps, such as the scanner service, reach the receiver.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                RegisterReceiver(_dwIntentReceiver, filter, ReceiverFlags.Exported);
            }
            else
            {
                RegisterReceiver(_dwIntentReceiver, filter);
            }
        }
    }
}
