/*
 * String keys and values for DataWedge intents on Zebra devices: the API action with its command
 * extras, the keys of a profile's configuration bundle, the broadcast action and extras that carry
 * scan data, and the intent output plugin settings.
 */
namespace belviTor.Mobile.Shared.Features.Common.Constants
{
    public static class DataWedge
    {
        // Profile and basic configuration
        public const string DefaultMesProfileName = "belviTor-Profile";
        /// <summary>
        /// Every API command goes out under this action, and the extra it carries picks which
        /// command runs.
        /// </summary>
        public const string Action = "com.symbol.datawedge.api.ACTION";
        public const string CreateProfileExtra = "com.symbol.datawedge.api.CREATE_PROFILE";
        public const string SendResultExtra = "SEND_RESULT";
        public const string SetConfigExtra = "com.symbol.datawedge.api.SET_CONFIG";
        public const string CommandIdentifierExtra = "COMMAND_IDENTIFIER";
        public const string SetDefaultProfileExtra = "com.symbol.datawedge.api.SET_DEFAULT_PROFILE";

        // DataWedge configuration keys
        public const string ProfileName = "PROFILE_NAME";
        public const string ActivityList = "ACTIVITY_LIST";
        public const string AppList = "APP_LIST";
        public const string ConfigMode = "CONFIG_MODE";
        public const string PackageName = "PACKAGE_NAME";
        public const string ParamList = "PARAM_LIST";
        public const string PluginConfig = "PLUGIN_CONFIG";
        public const string PluginName = "PLUGIN_NAME";
        public const string ResetConfig = "RESET_CONFIG";

        // Scanning configuration
        public const string ScanAction = "pl.syvibex.belvitor.mobile.DW";
        public const string ZebraSensors = "com.zebra.sensors";
        public const string ScanLabelType = "com.symbol.datawedge.label_type";
        public const string ScanDataKey = "com.symbol.datawedge.data_string";

        // Intent configuration
        public const string IntentOutput = "intent_output_enabled";
        public const string IntentAction = "intent_action";
        public const string IntentCategory = "intent_category";
        public const string IntentDelivery = "intent_delivery";
        /// <summary>
        /// Value for IntentDelivery, kept as a string like the other configuration values.
        /// </summary>
        public const string Delivery_Broadcast = "2";
    }
}
