using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using zk.run;
using zk.run.Devices;
using Sdk = ZkController.PullSdk;

namespace PULLSdk
{
    /// <summary>
    /// The controller's pull SDK as the driver calls it: a handle from Connect, device parameters as
    /// "name=value" lists, tables as text rows, the real-time log as "type=rtstate|rtlog" lines. The
    /// SDK calls return a negative code on failure; the SDK itself stands in stubs/ZkController.
    /// </summary>
    internal static class Wrapper
    {
        internal static IntPtr Connect(IPAddress ip, ushort port, string password)
        {
            return Sdk.Connect($"protocol=TCP,ipaddress={ip},port={port},timeout=2000,passwd={password}");
        }

        internal static void Disconnect(IntPtr handle)
        {
            Sdk.Disconnect(handle);
        }

        internal static Dictionary<string, string> GetDeviceParam(IntPtr handle, out int errorCode, params string[] names)
        {
            string text;
            errorCode = Math.Min(0, Sdk.GetDeviceParam(handle, out text, string.Join(",", names)));
            if (errorCode != 0)
                return null;
            return text.Split(',').Select(p => MiscUtils.ParamRegex.Match(p)).Where(m => m.Success)
                .ToDictionary(m => m.Groups["name"].Value, m => m.Groups["value"].Value);
        }

        internal static int SetDeviceParam(IntPtr handle, string nameValues)
        {
            return Math.Min(0, Sdk.SetDeviceParam(handle, nameValues));
        }

        internal static int ControlDevice(IntPtr handle, int operation, int param1, int param2, int param3, int param4, string options)
        {
            return Math.Min(0, Sdk.ControlDevice(handle, operation, param1, param2, param3, param4, options));
        }

        internal static int SetDeviceData(IntPtr handle, string table, string rows, string options)
        {
            return Math.Min(0, Sdk.SetDeviceData(handle, table, rows, options));
        }

        internal static int DeleteDeviceData(IntPtr handle, string table, string conditions, string options)
        {
            return Math.Min(0, Sdk.DeleteDeviceData(handle, table, conditions, options));
        }

        /// <summary>Null when the link fails to answer.</summary>
        internal static bool? IsTableExists(IntPtr handle, string table)
        {
            int count = Sdk.GetDeviceDataCount(handle, table, string.Empty, string.Empty);
            return count >= 0 ? true : count == Sdk.TableNotExist ? false : (bool?)null;
        }

        /// <summary>
        /// The door states, or the events logged since the last call; null when the link fails.
        /// </summary>
        internal static ZKMonitoringResult GetRTLog(IntPtr handle, out int errorCode)
        {
            string text;
            errorCode = Math.Min(0, Sdk.GetRTLog(handle, out text));
            if (errorCode != 0)
                return null;
            var events = new List<ZKDeviceEvent>();
            foreach (string line in text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                ZKDeviceState state;
                ZKDeviceEvent deviceEvent;
                bool? isState = ZKDeviceState.TryParse(line, out state);
                if (isState == true)
                    return new ZKMonitoringResult(state);
                if (isState == null && ZKDeviceEvent.TryParse(line, out deviceEvent))
                    events.Add(deviceEvent);
            }
            return new ZKMonitoringResult(events);
        }
    }
}
