using System;
using System.Runtime.InteropServices;

namespace QuadeDor
{
    /// <summary>Global memory handles (a printer's DEVMODE from PrinterSettings.GetHdevmode).</summary>
    internal static class GlobalMemoryHelper
    {
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        internal static extern IntPtr GlobalFree(IntPtr hMem);
    }
}

namespace QuadeDor.GUI
{
    /// <summary>
    /// The head of a DEVMODE: the printer name and the sizes of the fixed part and of the driver
    /// data that follows it (PrinterSettingsExtension copies both).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DeviceModeCutted
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        internal string dmDeviceName;
        internal ushort dmSpecVersion;
        internal ushort dmDriverVersion;
        internal ushort dmSize;
        internal ushort dmDriverExtra;
    }
}
