/*
 * Device that owns a map of AceMACDevice children keyed by device id. Each child is created
 * through InitializeMAC, which passes this device along, and MACs exposes that same map read-only.
 */
using System;
using System.Collections.Generic;
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceDMSDevice : AceDevice
    {
        private Dictionary<string, AceMACDevice> _macDevices;

        /// <summary>
        /// Returns the live dictionary, so children added later by InitializeMAC show up here.
        /// </summary>
        internal IReadOnlyDictionary<string, AceMACDevice> MACs
        {
            get { return _macDevices; }
        }

        private AceDMSDevice(AceObjectModel model, AceDbDevice info, AceDeviceType deviceType) : base(model, info,deviceType)
        {
            _macDevices = new Dictionary<string, AceMACDevice>();
        }

        internal AceMACDevice InitializeMAC(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            // Indexer assignment: a second call with the same Id replaces the earlier child.
            return _macDevices[deviceInfo.Id] = AceMACDevice.Initialize(Model, deviceInfo, this, deviceType);
        }

        internal static AceDMSDevice Initialize(AceObjectModel model, AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            return new AceDMSDevice(model, deviceInfo, deviceType);
        }

        /// <summary>
        /// Exact, case-sensitive match on Type.
        /// </summary>
        internal static bool IsDMS(AceDbDevice deviceInfo) => deviceInfo.Type == "DMS";

    }
}
