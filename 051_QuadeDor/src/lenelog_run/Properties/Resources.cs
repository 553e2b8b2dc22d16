// The program's resources (no Resources.Designer.cs in the part; written from its callers):
// the bundled event definitions (EventsDefinitionCache.cs) and the start's texts and icon.
using System.Drawing;
using System.Resources;

namespace QuadeDor.lenelog_run.Properties
{
    internal static class Resources
    {
        static ResourceManager s_manager;

        internal static ResourceManager ResourceManager
        {
            get { return s_manager ?? (s_manager = new ResourceManager("QuadeDor.lenelog_run.Properties.Resources", typeof(Resources).Assembly)); }
        }

        /// <summary>JSON: {"Sync": {key: {TypeID, SubtypeID, Description}}}, key = type &lt;&lt; 24 | sub type.</summary>
        internal static byte[] EventsDefinitionsCache { get { return (byte[])ResourceManager.GetObject("EventsDefinitionsCache"); } }
        internal static Icon notifyIcon { get { return (Icon)ResourceManager.GetObject("notifyIcon"); } }
        internal static string LoggerCaption { get { return ResourceManager.GetString("LoggerCaption"); } }
        internal static string NoParametersError { get { return ResourceManager.GetString("NoParametersError"); } }
        internal static string ErrorCaption { get { return ResourceManager.GetString("ErrorCaption"); } }
    }

    /// <summary>The program's settings.</summary>
    internal sealed class AppSettings : System.Configuration.ApplicationSettingsBase
    {
        static readonly AppSettings s_default = (AppSettings)Synchronized(new AppSettings());

        internal static AppSettings Default { get { return s_default; } }

        /// <summary>Hardware events not forwarded: "TTSSSS" hex (type, sub type), ';'-separated.</summary>
        [System.Configuration.ApplicationScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string MaskedEvents { get { return (string)this["MaskedEvents"]; } }
    }
}
