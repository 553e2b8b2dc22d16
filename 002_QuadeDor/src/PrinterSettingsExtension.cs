/*
 * Turns PrinterSettings into one byte array and restores it from that array. The array holds the
 * native DEVMODE block plus the private cachedDevmode and extrainfo byte fields, which are read by
 * reflection. GetSettingsData writes a 6-byte header of three ushort lengths in machine byte
 * order, followed by the three blocks in that order. TrySetSettingsData reverses this layout and
 * returns false rather than throwing when the data does not fit the current printer or the current
 * field sizes.
 */
using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Linq;

namespace QuadeDor
{
    public static class PrinterSettingsExtension
    {
        /// <summary>
        /// GetHdevmode returns a global memory handle that the caller must free. The fixed header
        /// is read only for dmSize plus dmDriverExtra, the full size including driver-private
        /// bytes; that many bytes are copied before the handle is unlocked and freed.
        /// </summary>
        private static byte[] getBasicDevModeData(this PrinterSettings settings)
        {
            IntPtr hdevmode = settings.GetHdevmode();
            IntPtr dataPtr = GlobalMemoryHelper.GlobalLock(hdevmode);
            GUI.DeviceModeCutted basicDevmode = (GUI.DeviceModeCutted)Marshal.PtrToStructure(
                dataPtr, typeof(GUI.DeviceModeCutted));
            byte[] result = new byte[basicDevmode.dmSize + basicDevmode.dmDriverExtra];
            Marshal.Copy(dataPtr, result, 0, result.Length);
            GlobalMemoryHelper.GlobalUnlock(hdevmode);
            GlobalMemoryHelper.GlobalFree(hdevmode);
            return result;
        }

        private static void setBasicDevModeData(this PrinterSettings settings, byte[] data)
        {
            // The data is copied into a temporary unmanaged block for SetHdevmode, and that block
            // is freed right after the call.
            IntPtr IDevMode = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, IDevMode, data.Length);
            settings.SetHdevmode(IDevMode);
            Marshal.FreeHGlobal(IDevMode);
        }

        internal static byte[] GetSettingsData(this PrinterSettings settings)
        {
            byte[] basicDevMode = settings.getBasicDevModeData();
            var cachedDevMode = settings.GetType().GetField("cachedDevmode",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            var extraInfo = settings.GetType().GetField("extrainfo",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // A null cachedDevmode is stored as an empty block; extrainfo has no such fallback.
            var cachedData = cachedDevMode.GetValue(settings) as byte[] ?? new byte[0];
            var extraInfoData = extraInfo.GetValue(settings) as byte[];
            // Example: a 220-byte DEVMODE, no cached data and 40 extra bytes give 266 bytes, with
            // the DEVMODE at offset 6 and the extra data at 226. A block of 65536 bytes or more
            // would have its stored length wrap around.
            byte[] totalData = new byte[basicDevMode.Length + cachedData.Length + extraInfoData.Length + 3 * 2];
            BitConverter.GetBytes((ushort)basicDevMode.Length).CopyTo(totalData, 0);
            BitConverter.GetBytes((ushort)cachedData.Length).CopyTo(totalData, 2);
            BitConverter.GetBytes((ushort)extraInfoData.Length).CopyTo(totalData, 4);
            basicDevMode.CopyTo(totalData, 6);
            cachedData.CopyTo(totalData, 6 + basicDevMode.Length);
            extraInfoData.CopyTo(totalData, 6 + basicDevMode.Length + cachedData.Length);
            return totalData;
        }

        internal static bool TrySetSettingsData(this PrinterSettings settings, byte[] data)
        {
            if (data == null || data.Length < 3 * 2)
                return false;
            ushort len1 = BitConverter.ToUInt16(data, 0);
            ushort len2 = BitConverter.ToUInt16(data, 2);
            ushort len3 = BitConverter.ToUInt16(data, 4);
            // The three lengths plus the header must add up to exactly the array size, which
            // rejects truncated or padded data.
            if (len1 + len2 + len3 + 6 != data.Length)
                return false;
            byte[] basicDevModeData = data.Skip(6).Take(len1).ToArray();
            byte[] cachedDevModeData = data.Skip(6 + len1).Take(len2).ToArray();
            byte[] extraInfoData = data.Skip(6 + len1 + len2).Take(len3).ToArray();
            IntPtr cachedDevModePtr = Marshal.AllocHGlobal(len2);
            Marshal.Copy(cachedDevModeData, 0, cachedDevModePtr, len2);
            // The saved cached block is read as a DEVMODE header only to compare its device name
            // with the current printer, so settings saved for another printer are refused.
            var dmcTest = (GUI.DeviceModeCutted)Marshal.PtrToStructure(
                cachedDevModePtr, typeof(GUI.DeviceModeCutted));
            Marshal.FreeHGlobal(cachedDevModePtr);
            if (dmcTest.dmDeviceName != settings.PrinterName)
                return false;
            // The DEVMODE is applied before the size checks below, so a later false return still
            // leaves the basic settings changed.
            settings.setBasicDevModeData(basicDevModeData);
            var cachedDevMode = settings.GetType().GetField("cachedDevmode",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            byte[] cachedData = cachedDevMode.GetValue(settings) as byte[];
            if (cachedData != null && cachedData.Length != len2)
                return false;
            var extraInfo = settings.GetType().GetField("extrainfo",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            byte[] currentExtraInfoData = extraInfo.GetValue(settings) as byte[];
            if (currentExtraInfoData.Length != len3)
                return false;
            // The cached block is written back only when the settings already had one, keeping a
            // null field null.
            if (cachedData != null)
                cachedDevMode.SetValue(settings, cachedDevModeData);
            extraInfo.SetValue(settings, extraInfoData);
            return true;
        }
    }
}
