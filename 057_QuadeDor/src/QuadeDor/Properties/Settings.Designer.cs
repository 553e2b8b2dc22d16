// The application settings the part reads but did not hold: IgnoreTimestamp (false: a DA sample
// not newer than the last accepted one is dropped).
namespace QuadeDor.opc_wrapper_run.Properties
{
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool IgnoreTimestamp { get { return (bool)this["IgnoreTimestamp"]; } }
    }
}
