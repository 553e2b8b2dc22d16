/*
 * Builds a two-level device tree under an object model. A MAC device creates and indexes its AMC
 * devices and authorizations, and each AMC creates and indexes its sub-group devices, IO devices
 * and groups. Children are made only through a parent's Initialize or Create methods, which pass
 * the model and the parent links down. IsMAC and IsAMC decide which branch a loaded record belongs
 * to.
 */
using System;
using System.Collections.Generic;

namespace RalroFen.ACE
{
    internal class AceAMCDevice : AceDevice
    {
        /// <summary>
        /// Each map is keyed by the child's id. Because children are stored through the indexer, a
        /// second call with the same id replaces the earlier child instead of throwing.
        /// </summary>
        Dictionary<string, AceAMCIODevice> _ioDevices = new Dictionary<string, AceAMCIODevice>();
        Dictionary<string, AceSubGroupDevice> _devices = new Dictionary<string, AceSubGroupDevice>();
        Dictionary<string, AceDeviceGroup> _groups = new Dictionary<string, AceDeviceGroup>();

        /// <summary>
        /// Set only by Initilaize, after the base constructor has run, so it is still null while
        /// that constructor executes.
        /// </summary>
        internal AceMACDevice MAC { get; private set; }

        internal IReadOnlyDictionary<string, AceSubGroupDevice> Devices => _devices;

        internal IReadOnlyDictionary<string, AceAMCIODevice> IODevices => _ioDevices;

        internal IReadOnlyDictionary<string, AceDeviceGroup> Groups => _groups;

        private AceAMCDevice(AceObjectModel model, AceDbDevice info, AceDeviceType deviceType)
            : base(model, info, deviceType)
        {
        }

        internal AceSubGroupDevice InitializeDevice(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            // Passes this AMC's MAC and the AMC itself as the child's parents, and returns the
            // same instance it stored.
            return _devices[deviceInfo.Id] = AceSubGroupDevice.Initialize(Model, deviceInfo, MAC, this, null, deviceType);
        }

        internal AceAMCIODevice InitializeIODevice(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            return _ioDevices[deviceInfo.Id] = AceAMCIODevice.Initialize(Model, deviceInfo, MAC, this, deviceType);
        }

        internal AceDeviceGroup InitializeGroup(AceDbDeviceGroup groupInfo)
        {
            return _groups[groupInfo.DevGroupId] = AceDeviceGroup.Initialize(Model, groupInfo, MAC, this);
        }

        /// <summary>
        /// The constructor is private, so this is the only way to create an AMC. The parent MAC is
        /// attached in the initializer, not passed to the constructor.
        /// </summary>
        internal static AceAMCDevice Initilaize(AceObjectModel model, AceDbDevice deviceInfo, AceMACDevice parentMAC, AceDeviceType deviceType)
        {
            return new AceAMCDevice(model, deviceInfo, deviceType)
            {
                MAC = parentMAC,
            };
        }

        internal static bool IsAMC(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            // Only the device type decides here; deviceInfo is not read.
            return deviceType.Family == "LAC";
        }
    }

    internal class AceMACDevice : AceDevice
    {
        Dictionary<string, AceAMCDevice> _amcDevices = new Dictionary<string, AceAMCDevice>();
        Dictionary<string, AceAuthorization> _authorizations = new Dictionary<string, AceAuthorization>();

        internal IReadOnlyDictionary<string, AceAMCDevice> AMCs => _amcDevices;

        internal IReadOnlyDictionary<string, AceAuthorization> Authorizations => _authorizations;

        internal AceDMSDevice DMS { get; private set; }

        private AceMACDevice(AceObjectModel model, AceDbDevice info, AceDeviceType deviceType)
            : base(model, info, deviceType)
        {
        }

        internal AceAMCDevice InitializeAMC(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            return _amcDevices[deviceInfo.Id] = AceAMCDevice.Initilaize(Model, deviceInfo, this, deviceType);
        }

        internal AceAuthorization CreateAuthorization(AceDbAuthorization authInfo)
        {
            // Authorizations are keyed by AuthId rather than a device Id, so a duplicate AuthId
            // overwrites the earlier entry.
            return _authorizations[authInfo.AuthId] = AceAuthorization.Initialize(Model, authInfo, this);
        }

        internal static AceMACDevice Initialize(AceObjectModel model, AceDbDevice deviceInfo, AceDMSDevice dms, AceDeviceType deviceType)
        {
            return new AceMACDevice(model, deviceInfo, deviceType)
            {
                DMS = dms,
            };
        }

        internal static bool IsMAC(AceDbDevice deviceInfo)
        {
            // Unlike IsAMC, this checks the record's own Type string with a case-sensitive
            // comparison.
            return deviceInfo.Type == "MAC";
        }
    }
}
