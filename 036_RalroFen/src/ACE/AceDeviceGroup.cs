/*
 * Device group that owns its sub-devices in a map keyed by device id. Initialize sets the MAC and
 * AMC parents once, and InitializeDevice then builds each AceSubGroupDevice with those same
 * parents and this group, so every sub-device shares the group's parents.
 */
using System;
using System.Collections.Generic;
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceDeviceGroup : AceObject<AceDbDeviceGroup> {

        private Dictionary<string, AceSubGroupDevice> _subDevices;

        internal string DevGroupId { get; set; }

        internal string Type { get; set; }

        internal string DisplayText { get; set; }

        protected internal AceMACDevice MAC { get; protected set; }

        protected internal AceAMCDevice AMC { get; protected set; }

        /// <summary>
        /// Read-only view of the live map, so devices added later by InitializeDevice show through
        /// it.
        /// </summary>
        internal IReadOnlyDictionary<string, AceSubGroupDevice> SubDevices => _subDevices;


        private AceDeviceGroup(AceObjectModel model, AceDbDeviceGroup info) : base(model, info) {
            _subDevices = new Dictionary<string, AceSubGroupDevice>();
        }

        internal static AceDeviceGroup Initialize(AceObjectModel model, AceDbDeviceGroup groupInfo, AceMACDevice parentMAC, AceAMCDevice parentAMC)
            => new AceDeviceGroup(model, groupInfo) { MAC = parentMAC, AMC = parentAMC};

        internal AceSubGroupDevice InitializeDevice(AceDbDevice deviceInfo, AceDeviceType deviceType) {
            // A repeated deviceInfo.Id replaces the earlier entry.
            return _subDevices[deviceInfo.Id] = AceSubGroupDevice.Initialize(Model, deviceInfo, this.MAC, this.AMC, this, deviceType);
        }

    }
}
