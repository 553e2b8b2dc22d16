// Stands in for the network search/activation library (SADP) the part calls through SADPWrapper:
// a search reports every terminal declared in Terminals.cs (serial, MAC, address, port, type
// code, activated) to the program's callback; activation sets a not yet activated terminal's
// password; a network change moves a terminal (found by its MAC, checked by its password).
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace DalvaTo
{
    internal static class SADPWrapper
    {
        internal delegate void DEVICE_FIND_CALLBACK(IntPtr lpDeviceInfo, IntPtr pUserData);

        internal const uint Version = 0x03000201;
        static DEVICE_FIND_CALLBACK s_callback;
        static int s_running;
        [ThreadStatic] static ErrorsEnum t_lastError;

        static int fail(ErrorsEnum error) { t_lastError = error; return 0; }
        static int ok() { t_lastError = ErrorsEnum.SDK_SUCCESS; return 1; }

        static byte[] bytes(string text, int size)
        {
            var result = new byte[size];
            var b = System.Text.Encoding.ASCII.GetBytes(text ?? string.Empty);
            Array.Copy(b, result, Math.Min(b.Length, size));
            return result;
        }

        static string str(byte[] bytes)
        {
            int len = Array.IndexOf(bytes, (byte)0);
            return System.Text.Encoding.ASCII.GetString(bytes, 0, len < 0 ? bytes.Length : len);
        }

        static SADP_DEVICE_INFO info(Terminal t)
        {
            return new SADP_DEVICE_INFO
            {
                szSeries = new byte[12], szSerialNO = bytes(t.Serial, 48), szMAC = bytes(t.Mac, 20),
                szIPv4Address = bytes(t.Ip, 16), szIPv4SubnetMask = bytes("255.255.255.0", 16),
                dwDeviceType = t.DeviceType, dwPort = t.Port,
                szDeviceSoftwareVersion = new byte[48], szDSPVersion = new byte[48], szBootTime = new byte[48],
                iResult = InfoResultEnum.ADD, szDevDesc = bytes("DS-K" + t.DeviceType.ToString("X"), 24), szOEMinfo = new byte[24],
                szIPv4Gateway = new byte[16], szIPv6Address = new byte[46], szIPv6Gateway = new byte[46], szCmsIPv4 = new byte[16],
                byActivated = t.Activated ? ByteToBoolEnum.YES : ByteToBoolEnum.NO, szBaseDesc = new byte[24], byRes = new byte[16]
            };
        }

        /// <summary>
        /// Starts the library: with a callback, each declared terminal answers once, from another
        /// thread; without one (activation, network change) nothing is reported.
        /// </summary>
        internal static int SADP_Start_V30(DEVICE_FIND_CALLBACK cb, int bInstallNPF, IntPtr pUserData)
        {
            s_callback = cb;
            Interlocked.Exchange(ref s_running, 1);
            if (cb == null) return ok();
            var found = Terminals.All.ToList();
            new Thread(() =>
            {
                foreach (var t in found)
                {
                    var callback = s_callback;
                    if (s_running == 0 || callback == null) return;
                    SADP_DEVICE_INFO i;
                    lock (t.Sync) i = info(t);
                    var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SADP_DEVICE_INFO)));
                    Marshal.StructureToPtr(i, ptr, false);
                    callback(ptr, pUserData);
                    Marshal.FreeHGlobal(ptr);
                }
            }) { IsBackground = true }.Start();
            return ok();
        }

        internal static int SADP_Stop()
        {
            Interlocked.Exchange(ref s_running, 0);
            s_callback = null;
            return ok();
        }

        internal static ErrorsEnum SADP_GetLastError() { return t_lastError == 0 ? ErrorsEnum.SDK_SUCCESS : t_lastError; }

        internal static uint SADP_GetSadpVersion() { return Version; }

        internal static int SADP_ActivateDevice(IntPtr serial, IntPtr pass)
        {
            var number = Marshal.PtrToStringAnsi(serial);
            var password = Marshal.PtrToStringAnsi(pass);
            var t = Terminals.All.FirstOrDefault(x => x.Serial == number);
            if (t == null) return fail(ErrorsEnum.SADP_TIMEOUT);
            lock (t.Sync)
            {
                if (t.Activated || string.IsNullOrEmpty(password)) return fail(ErrorsEnum.NET_DVR_PASSWORD_FORMAT_ERROR);
                t.Password = password;
                t.Activated = true;
            }
            return ok();
        }

        internal static int SADP_ModifyDeviceNetParam(IntPtr mac, IntPtr pass, ref SADP_DEV_NET_PARAM netParam)
        {
            var address = Marshal.PtrToStringAnsi(mac);
            var password = Marshal.PtrToStringAnsi(pass);
            var t = Terminals.All.FirstOrDefault(x => x.Mac == address);
            if (t == null) return fail(ErrorsEnum.SADP_TIMEOUT);
            lock (t.Sync)
            {
                if (t.Password != password) return fail(ErrorsEnum.NET_DVR_PASSWORD_ERROR);
                Terminals.Move(t, str(netParam.szIPv4Address), netParam.wPort);
            }
            return ok();
        }
    }
}
