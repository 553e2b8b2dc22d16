/*
 * Turns the text of a discovery reply, which is comma-separated name=value pairs, into a read-only
 * device record. Parse keeps only the pieces that match ParamRegex and lower-cases their names. It
 * returns null unless mac, ip, sn, device and ver are all present. Every other pair goes into
 * DevSpecificOptions, and DeviceType is picked from the start of the device name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using DRAREREX.Misc;

namespace zk.run
{
    internal class DeviceSettings
    {        
        internal enum DeviceTypes
        {
            Unknown,
            C3,
            C5S1,
            C2,
            EC10,
            INBIO,
            INBIOPRO
        }
        /// <summary>
        /// Compared against the lower-cased names, so "MAC=..." in a reply satisfies "mac".
        /// </summary>
        private static IReadOnlyList<string> _requiredOptions = new List<string> { "mac", "ip", "sn", "device", "ver" };

        internal readonly DeviceTypes DeviceType;
        internal readonly string MAC;        
        internal readonly IPAddress IP;
        internal readonly string Serial;
        internal readonly string Device;
        internal readonly string Version;
        internal IReadOnlyDictionary<string, string> DevSpecificOptions;

        private DeviceSettings(DeviceTypes deviceType, string mac, IPAddress ip, string serial, string device, string version, IReadOnlyDictionary<string, string> devSpecificOptions)
        {
            DeviceType = deviceType;
            MAC = mac;
            IP = ip;
            Serial = serial;
            Device = device;
            Version = version;
            DevSpecificOptions = devSpecificOptions;
        }

        /// <summary>
        /// Only called after the required-key check, so the lookup cannot miss, and an IP text that
        /// does not parse yields null rather than failing.
        /// </summary>
        private static IPAddress getParamValueAsIPAddress(Dictionary<string, string> sync, string name)
        {
            IPAddress _ip;
            return IPAddress.TryParse(sync[name], out _ip) ? _ip : null;
        }        

        internal static DeviceSettings Parse(string source)
        {
            if (string.IsNullOrWhiteSpace(source))
                return null;

            Dictionary<string, string> sync = source
                .Split(',')
                .Select(pp => MiscUtils.ParamRegex.Match(pp))
                .Where(m => m.Success)
                .ToDictionary(m => m.Groups["name"].Value.ToLower(), m => m.Groups["value"].Value);

            if (_requiredOptions.Any(ro => !sync.ContainsKey(ro)))
                return null;

            IReadOnlyDictionary<string, string> otherOptions = sync
                .Where(p => !_requiredOptions.Contains(p.Key))
                .ToDictionary(k => k.Key, v => v.Value);

            string device = sync["device"];
            if (string.IsNullOrEmpty(device))
            {
                device = "C3-xxx"; // Hack: firmware bug
            }
            DeviceTypes deviceType = DeviceTypes.Unknown;
            // Prefixes are tried in this order with case-sensitive StartsWith. A name that matches
            // none stays Unknown but still yields a record. For example, "inBIO460 Pro" ends with
            // "Pro" and becomes INBIOPRO.
            if (device.StartsWith("C3"))
            {
                deviceType = DeviceTypes.C3;
            }
            else if (device.StartsWith("C5S1"))
            {
                deviceType = DeviceTypes.C5S1;
            }
            else if (device.StartsWith("C2"))
            {
                deviceType = DeviceTypes.C2;
            }
            else if (device.StartsWith("EC10"))
            {
                deviceType = DeviceTypes.EC10;
            }
            else if (device.StartsWith("inBIO"))
            {
                deviceType = device.EndsWith("Pro") ? DeviceTypes.INBIOPRO : DeviceTypes.INBIO;
            }

            return new DeviceSettings(deviceType, sync["mac"], getParamValueAsIPAddress(sync, "ip"), sync["sn"], device, sync["ver"], otherOptions);
        }
    }
}
