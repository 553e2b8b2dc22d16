// Settings of the intrepid3_run module, written for the two its code reads (the original Settings
// file is not in the repository): whether ARMED / UNARMED of an object are sent to the core as events.
namespace QuadeDor.intrepid3_run.Properties {
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NotifySegmentArm {
            get { return ((bool)(this["NotifySegmentArm"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NotifySegmentDisarm {
            get { return ((bool)(this["NotifySegmentDisarm"])); }
        }
    }
}
