/*
 * Holds the start settings for the debug form, substituting the built-in default icon when none is
 * given and the current process name when no caption is given.
 */
using System;

namespace DebugForm
{
    public class StartupParameters
    {
        public UInt16 IntellectPort { get; private set; }

        public System.Drawing.Icon NotifyIcon { get; private set; }

        public String DebugFormCaption { get; private set; }

        public StartupParameters(UInt16 intellectPort, System.Drawing.Icon notifyIcon, String debugFormCaption)
        {
            IntellectPort = intellectPort;
            NotifyIcon = notifyIcon ?? Properties.Resources.defaultIcon;
            DebugFormCaption = debugFormCaption ?? System.Diagnostics.Process.GetCurrentProcess().ProcessName;
        }
    }
}
