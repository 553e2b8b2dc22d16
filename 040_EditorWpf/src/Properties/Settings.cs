namespace EditorWpf.Properties
{
    /// <summary>
    /// The editor's user settings: the background colour of a template that sets none.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("#FFFFFFFF")]
        public global::System.Windows.Media.Color TemplateBackColor
        {
            get { return ((global::System.Windows.Media.Color)(this["TemplateBackColor"])); }
            set { this["TemplateBackColor"] = value; }
        }
    }
}
