using System.Configuration;
using System.Drawing;

namespace AM.GUI.Theme
{
    /// <summary>
    /// Colour settings shared by the host and its extension libraries (read by the Colorized* controls).
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting, DefaultSettingValue("206, 206, 255")] public Color MainBackColor => (Color)this["MainBackColor"];
        [ApplicationScopedSetting, DefaultSettingValue("WindowText")] public Color MainForeColor => (Color)this["MainForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("244, 247, 252")] public Color GridBackColor => (Color)this["GridBackColor"];
        [ApplicationScopedSetting, DefaultSettingValue("WindowText")] public Color GridForeColor => (Color)this["GridForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("ControlDark")] public Color GridLineColor => (Color)this["GridLineColor"];
        [ApplicationScopedSetting, DefaultSettingValue("AliceBlue")] public Color ListBackColor => (Color)this["ListBackColor"];
        [ApplicationScopedSetting, DefaultSettingValue("WindowText")] public Color ListForeColor => (Color)this["ListForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("244, 247, 252")] public Color TreeBackColor => (Color)this["TreeBackColor"];
        [ApplicationScopedSetting, DefaultSettingValue("WindowText")] public Color TreeForeColor => (Color)this["TreeForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("GrayText")] public Color TreeDisabledForeColor => (Color)this["TreeDisabledForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("LightYellow")] public Color FilterActiveBackColor => (Color)this["FilterActiveBackColor"];
        [ApplicationScopedSetting, DefaultSettingValue("WindowText")] public Color FilterActiveForeColor => (Color)this["FilterActiveForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("Window")] public Color FilterInactiveBackColor => (Color)this["FilterInactiveBackColor"];
        [ApplicationScopedSetting, DefaultSettingValue("GrayText")] public Color FilterInactiveForeColor => (Color)this["FilterInactiveForeColor"];
        [ApplicationScopedSetting, DefaultSettingValue("Blue")] public Color StarChangedColor => (Color)this["StarChangedColor"];
        [ApplicationScopedSetting, DefaultSettingValue("Red")] public Color StarRequiredColor => (Color)this["StarRequiredColor"];
    }
}
