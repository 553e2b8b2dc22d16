/*
 * Defines the argument objects passed with device events and action results. It also defines
 * DeviceAbilityData, which turns two capability XML elements into a fixed set of counts and flags.
 * Each EventArgs class wraps one SDK structure or object, set once at construction.
 * DeviceAbilityData.TryParse reads limits and features from the first element and port counts from
 * the second element's HardwareCapability node. It falls back to 0, false or a default wherever a
 * node is missing or a value is out of range. CreateReadableInfo joins those properties with the
 * SDK device config into a multi-line summary.
 */
using System;
using System.Collections.Generic;

namespace DalvaTo
{
    /// <summary>
    /// Arguments for DeviceLinkLost WeakEvent delegate.
    /// </summary>
    class DeviceLinkLostArgs : EventArgs
    {
        /// <summary>
        /// Lost link error.
        /// </summary>
        internal ErrorsEnum Error { get; private set; }

        internal DeviceLinkLostArgs(ErrorsEnum error) : base()
        {
            Error = error;
        }
    }

    /// <summary>
    /// Arguments for DeviceLinkOkData WeakEvent delegate.
    /// </summary>
    class DeviceLinkOkArgs : EventArgs
    {
        /// <summary>
        /// Additional device info.
        /// </summary>
        internal NET_DVR_DEVICEINFO_V40 DeviceInfo { get; private set; }

        internal DeviceLinkOkArgs(ref NET_DVR_DEVICEINFO_V40 deviceInfo) : base()
        {
            DeviceInfo = deviceInfo;
        }
    }

    /// <summary>
    /// Arguments for Event WeakEvent delegate.
    /// </summary>
    class DeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Access control device event data.
        /// </summary>
        internal NET_DVR_ACS_ALARM_INFO EventInfo { get; private set; }

        internal DeviceEventArgs(NET_DVR_ACS_ALARM_INFO eventInfo) : base()
        {
            EventInfo = eventInfo;
        }
    }

    /// <summary>
    /// Arguments for ISAPIEvent WeakEvent delegate.
    /// </summary>
    class DeviceISAPIEventArgs : EventArgs
    {
        /// <summary>
        /// Event data.
        /// </summary>
        internal ISAPIObjects.ISAPIAlarmEvent EventInfo { get; private set; }

        internal DeviceISAPIEventArgs(ISAPIObjects.ISAPIAlarmEvent eventInfo) : base()
        {
            EventInfo = eventInfo;
        }
    }

    /// <summary>
    /// Arguments for IntercomEvent WeakEvent delegate.
    /// </summary>
    class IntercomEventArgs : EventArgs
    {
        /// <summary>
        /// Intercom event data.
        /// </summary>
        internal NET_DVR_VIDEO_INTERCOM_EVENT EventInfo { get; private set; }

        internal IntercomEventArgs(NET_DVR_VIDEO_INTERCOM_EVENT eventInfo) : base()
        {
            EventInfo = eventInfo;
        }
    }

    /// <summary>
    /// Arguments for IntercomAlarm WeakEvent delegate.
    /// </summary>
    class IntercomAlarmArgs : EventArgs
    {
        /// <summary>
        /// Intercom alarm data.
        /// </summary>
        internal NET_DVR_VIDEO_INTERCOM_ALARM AlarmInfo { get; private set; }

        internal IntercomAlarmArgs(NET_DVR_VIDEO_INTERCOM_ALARM alarmInfo) : base()
        {
            AlarmInfo = alarmInfo;
        }
    }

    /// <summary>
    /// EventArgs for WeakeEvents. Designed for generic EventArgs.
    /// </summary>
    class VeldedorEventArgs : EventArgs
    {
        /// <summary>
        /// Stores event data.
        /// </summary>
        internal Object EventStruct { get; private set; }

        internal int UserId { get; private set; }

        internal VeldedorEventArgs(int userId, Object eventStruct) : base()
        {
            UserId = userId;
            EventStruct = eventStruct;
        }
    }

    /// <summary>
    /// Immutable once built: every property has a private setter and is assigned only in the
    /// constructor.
    /// </summary>
    class ActionFeedbackData
    {
        internal bool Success { get; private set; }
        internal TransportAction Action { get; private set; }
        internal object UserData { get; private set; }
        internal ErrorsEnum SDKError { get; private set; }

        internal ActionFeedbackData(bool success, TransportAction action, object userData, ErrorsEnum sdkError)
        {
            Success = success;
            Action = action;
            UserData = userData;
            SDKError = sdkError;
        }
    }

    class DeviceAbilityData
    {
        /// <summary>
        /// Returns 0 when the parent, the child element or a parsable integer is missing, so an
        /// absent hardware node counts as zero ports.
        /// </summary>
        private static int extractXelementIntValue(System.Xml.Linq.XElement source, string elemName)
        {
            if (source == null)
                return 0;

            var child = source.Element(elemName);
            if (child == null)
                return 0;

            if (!int.TryParse(child.Value, out int value))
                return 0;
            return value;
        }

        /// <summary>
        /// Returns false only when the tuple or either element is null; every other gap is
        /// tolerated with a fallback value.
        /// </summary>
        internal static bool TryParse(Tuple<System.Xml.Linq.XElement, System.Xml.Linq.XElement> acsPlusBasicTuple, out DeviceAbilityData result)
        {
            if ((acsPlusBasicTuple == null) || (acsPlusBasicTuple.Item1 == null) || (acsPlusBasicTuple.Item2 == null))
            {
                result = null;
                return false;
            }

            int doorNum = 0;
            int cardReadersPerDoor = 0;
            var doorNoNode = acsPlusBasicTuple.Item1.Element("doorNo");
            var cardReaderNoNode = acsPlusBasicTuple.Item1.Element("cardReaderNo");
            // Doors and readers are taken together: both max attributes must parse, with doors in
            // 1..4 and readers in 1..8, or both stay 0. Readers are split per door by integer
            // division, e.g. max doors 2 and readers 5 give 2 readers per door.
            if ((doorNoNode != null) && (cardReaderNoNode != null))
            {
                var doorNoMaxAttr = doorNoNode.Attribute("max");
                var cardReaderNoMaxAttr = cardReaderNoNode.Attribute("max");
                if ((doorNoMaxAttr != null) && (cardReaderNoMaxAttr != null)
                    && (int.TryParse(doorNoMaxAttr.Value, out doorNum))
                    && (int.TryParse(cardReaderNoMaxAttr.Value, out int cardReaderNum))
                    && (doorNum > 0) && (doorNum <= 4)
                    && (cardReaderNum > 0) && (cardReaderNum <= 8))
                    cardReadersPerDoor = cardReaderNum / doorNum;
                else
                {
                    doorNum = 0;
                    cardReadersPerDoor = 0;
                }
            }

            int maxGroup = 0;
            var groupNode = acsPlusBasicTuple.Item1.Element("Group");
            if (groupNode != null)
            {
                var groupNameNode = groupNode.Element("groupName");
                if (groupNameNode != null)
                {
                    var groupMaxAttr = groupNameNode.Attribute("max");
                    // The group max must lie in 0..32; an out-of-range or unparsable value falls
                    // back to 0.
                    if ((groupMaxAttr != null) && (int.TryParse(groupMaxAttr.Value, out maxGroup)) && (maxGroup >= 0) && (maxGroup <= 32))
                    { }
                    else
                        maxGroup = 0;
                }
            }

            // These nodes are only looked up here; each feature later counts as supported only if
            // its node has child elements.
            var captureFingerprintNode = acsPlusBasicTuple.Item1.Element("CaptureFingerPrint");
            var captureFaceNode = acsPlusBasicTuple.Item1.Element("CaptureFace");
            var fingerprintNode = acsPlusBasicTuple.Item1.Element("FingerPrint");
            var faceNode = acsPlusBasicTuple.Item1.Element("FaceParam");

            // Schedules count as supported only when CardRightPlan has children and both WeekPlan
            // and PlanTemplate exist with children.
            bool scheduledVerify = false;
            var cardRightPlanNode = acsPlusBasicTuple.Item1.Element("CardRightPlan");
            if ((cardRightPlanNode != null) && cardRightPlanNode.HasElements)
            {
                var weekPlanNode = cardRightPlanNode.Element("WeekPlan");
                var planTemplateNode = cardRightPlanNode.Element("PlanTemplate");
                scheduledVerify = (weekPlanNode != null) && (planTemplateNode != null)
                    && weekPlanNode.HasElements && planTemplateNode.HasElements;
            }

            int caseSensorNo = 0;
            var caseSensorNoNode = acsPlusBasicTuple.Item1.Element("caseSensorNo");
            if (caseSensorNoNode != null)
            {
                var caseSensorMaxAttr = caseSensorNoNode.Attribute("max");
                if (caseSensorMaxAttr != null)
                {
                    // The case sensor max is taken without a range check; only a parse failure
                    // resets it to 0.
                    if (!int.TryParse(caseSensorMaxAttr.Value, out caseSensorNo))
                        caseSensorNo = 0;
                }
            }

            var verifyModes = new List<QuadeDor.VerifyModeData>();
            var acsWorkStatusNode = acsPlusBasicTuple.Item1.Element("AcsWorkStatus");
            var verifyModesAttr = acsWorkStatusNode?.Element("cardReaderVerifyMode")?.Attribute("opt");
            if ((verifyModesAttr != null) && !string.IsNullOrEmpty(verifyModesAttr.Value))
            {
                // The opt value is a comma-separated list. Entries that VerifyModeData.TryParse
                // rejects are traced and skipped, so an all-bad list leaves VerifyModes empty.
                string[] modeStrIds = verifyModesAttr.Value.Split(',');
                foreach (var vmStrId in modeStrIds)
                {
                    if (!QuadeDor.VerifyModeData.TryParse(vmStrId, out QuadeDor.VerifyModeData vmData))
                    {
                        System.Diagnostics.Trace.WriteLine("hik dev ability failed. bad verify mode " + vmStrId + "!");
                        continue;
                    }
                    verifyModes.Add(vmData);
                }
            }

            // Defaults to 16. A device-reported name max replaces it only when above 10, e.g. 32
            // is used but 8 keeps 16.
            int maxNameLength = 16;
            var cardNode = acsPlusBasicTuple.Item1.Element("Card");
            if (cardNode != null)
            {
                var nameMaxNode = cardNode?.Element("name")?.Attribute("max");
                if ((nameMaxNode != null) && int.TryParse(nameMaxNode.Value, out int outVal)
                    && (outVal > 10))
                    maxNameLength = outVal;
            }

            // Port counts come from the second element. AntiSneak, MultiCard, MultiDoorInterlock
            // and AcsWorkStatus count as supported on presence alone, even when empty.
            result = new DeviceAbilityData()
            {
                DoorsCount = doorNum,
                ReadersPerDoor = cardReadersPerDoor,
                InputsCount = extractXelementIntValue(acsPlusBasicTuple.Item2.Element("HardwareCapability"), "AlarmInPortNum"),
                OutputsCount = extractXelementIntValue(acsPlusBasicTuple.Item2.Element("HardwareCapability"), "AlarmOutPortNum"),
                CaseSensorsCount = caseSensorNo,
                FingerprintSupported = (fingerprintNode != null) && fingerprintNode.HasElements,
                FaceSupported = (faceNode != null) && faceNode.HasElements,
                CaptureFingerprintSupported = (captureFingerprintNode != null) && captureFingerprintNode.HasElements,
                CaptureFaceSupported = (captureFaceNode != null) && captureFaceNode.HasElements,
                SchedulesSupported = scheduledVerify,
                MaxGroup = maxGroup,
                AntisneakSupported = (acsPlusBasicTuple.Item1.Element("AntiSneak") != null),
                MulticardSupported = (acsPlusBasicTuple.Item1.Element("MultiCard") != null),
                MultiDoorInterlockSupported = (acsPlusBasicTuple.Item1.Element("MultiDoorInterlock") != null),
                AcsStatusSupported = (acsWorkStatusNode != null),
                VerifyModes = verifyModes,
                MaxNameLength = maxNameLength
            };
            return true;
        }


        internal int MaxGroup { get; private set; }
        internal int DoorsCount { get; private set; }
        internal int ReadersPerDoor { get; private set; }
        internal int InputsCount { get; private set; }
        internal int OutputsCount { get; private set; }
        internal int CaseSensorsCount { get; private set; }
        internal bool MulticardSupported { get; private set; }
        internal bool AntisneakSupported { get; private set; }
        internal bool MultiDoorInterlockSupported { get; private set; }
        internal bool FingerprintSupported { get; private set; }
        internal bool FaceSupported { get; private set; }
        internal bool CaptureFingerprintSupported { get; private set; }
        internal bool CaptureFaceSupported { get; private set; }
        internal bool SchedulesSupported { get; private set; }
        internal bool AcsStatusSupported { get; private set; }
        internal IReadOnlyList<QuadeDor.VerifyModeData> VerifyModes { get; private set; }
        internal int MaxNameLength { get; private set; }

        /// <summary>
        /// Lines are separated by carriage returns only. The reader total shown is ReadersPerDoor
        /// times DoorsCount, so max doors 2 with readers 5 display as 2/4.
        /// </summary>
        internal string CreateReadableInfo(ref NET_DVR_DEVICECFG_V50 devConfig)
        {
            const string template =
                "DeviceType: {0}\r" +
                "Hardware version: {1}\r" +
                "Software version: {2}\r" +
                "Doors/Readers: {3}/{4}\r" +
                "Inputs/Outputs/Cases: {5}/{6}/{7}\r" +
                "Antisneak supported: {8}\r" +
                "Multicard authentication supported: {9}\r" +
                "Multidoor interlocking supported: {10}\r" +
                "Groups count: {11}\r" +
                "Fingerprint capture supported: {12}\r" +
                "Face capture supported: {13}\r" +
                "Face supported: {14}\r" +
                "Fingerprint supported: {15}\r" +
                "Card right plan supported: {16}";

            // The hardware version keeps major in the high 16 bits and minor in the low 16, e.g.
            // 0x00010002 gives v1.2.
            string hwVerStr = string.Format("v{0}.{1}", (devConfig.dwHardwareVersion >> 16) & 0xffff, devConfig.dwHardwareVersion & 0xffff);
            // When the top byte of the software version is 0, the hardware version text is shown
            // in its place. Otherwise bits 24-31, 16-23 and 0-15 give three parts, e.g. 0x01020003
            // gives v1.2.3.
            string swVerStr = ((devConfig.dwSoftwareVersion >> 24) & 0xff) > 0
                ? string.Format("v{0}.{1}.{2}", (devConfig.dwSoftwareVersion >> 24) & 0xff, (devConfig.dwSoftwareVersion >> 16) & 0xff, devConfig.dwSoftwareVersion & 0xffff)
                : string.Format("v{0}.{1}", (devConfig.dwHardwareVersion >> 16) & 0xffff, devConfig.dwHardwareVersion & 0xffff);
            // The build date prints the high 16 bits, the next byte and the low byte, each padded
            // to two digits, e.g. 0x00110305 gives build 170305.
            swVerStr += string.Format(" build {0:D2}{1:D2}{2:D2}", (devConfig.dwSoftwareBuildDate >> 16) & 0xffff, (devConfig.dwSoftwareBuildDate >> 8) & 0xff, devConfig.dwSoftwareBuildDate & 0xff);
            // Slots 12 to 15 take capture fingerprint, capture face, face and fingerprint in that
            // order, matching the template's labels.
            return string.Format(template, QuadeDor.Utils.ByteArrayToString(devConfig.byDevTypeName), hwVerStr, swVerStr,
                DoorsCount, ReadersPerDoor * DoorsCount, InputsCount, OutputsCount, CaseSensorsCount,
                AntisneakSupported, MulticardSupported, MultiDoorInterlockSupported, MaxGroup, CaptureFingerprintSupported, CaptureFaceSupported, FaceSupported, FingerprintSupported,
                SchedulesSupported);
        }
    }
}
