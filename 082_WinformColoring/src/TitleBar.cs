using System;
using System.Runtime.InteropServices;

namespace WinformColoring
{
    /// <summary>The window's title bar in the system's dark or light look (Windows 10 1809 and later).</summary>
    public static class TitleBar
    {
        [DllImport("dwmapi.dll")]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        const int DWMWA_USE_IMMERSIVE_DARK_MODE_BEFORE_20H1 = 19;
        const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

        public static bool UseImmersiveDarkMode(IntPtr handle, bool enabled)
        {
            var os = Environment.OSVersion;
            if (os.Platform != PlatformID.Win32NT || os.Version.Major < 10 || os.Version.Build < 17763)
                return false;
            int attribute = os.Version.Build >= 18985 ? DWMWA_USE_IMMERSIVE_DARK_MODE : DWMWA_USE_IMMERSIVE_DARK_MODE_BEFORE_20H1;
            int value = enabled ? 1 : 0;
            return DwmSetWindowAttribute(handle, attribute, ref value, sizeof(int)) == 0;
        }
    }
}
