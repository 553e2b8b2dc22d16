using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WinformColoring
{
    /// <summary>Brings the main window of a running process to the front (restored if minimised).</summary>
    public static class SetFocusOnProcess
    {
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);

        const int SW_RESTORE = 9;

        public static void BringMainWindowToFront(string processName)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                IntPtr handle = process.MainWindowHandle;
                if (handle == IntPtr.Zero)
                    continue;
                if (IsIconic(handle))
                    ShowWindow(handle, SW_RESTORE);
                SetForegroundWindow(handle);
                return;
            }
        }
    }
}
