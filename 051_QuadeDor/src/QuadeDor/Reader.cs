/*
 * Reader turns a reader device's numeric status and event subtypes into sets of state names, and
 * turns incoming action messages into method calls on the device. getStatesByStatus decodes a
 * status bitmask through the flag-to-name table. preProcessEvent edits a copy of the current
 * states for a few event subtypes and passes the result to CompareAndSendNewStates. getDeviceID
 * stores the configured access mode, which the MODE_DEF action later sends back; until getDeviceID
 * has run, MODE_DEF sends 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    internal class Reader : DeviceChildGeneric<CfgObjects.LNLReader>
    {
        /// <summary>
        /// Each member is a single bit, so one status value can carry several states at once; for
        /// example 65 is ONLINE together with HELD.
        /// </summary>
        [Flags]
        internal enum ReaderStates : long
        {
            ONLINE = 1L,
            MISMATCH = 2L,
            CNTTAMPER = 4L,
            PWR_FAIL = 8L,
            TAMPER = 16L,
            FORCED = 32L,
            HELD = 64L,
            AUX = 128L,
            AUX2 = 256L,
            AUX3 = 512L,
            BIO_VERIFY = 1024L,
            DC_GND_FLT = 2048L,
            DC_SHRT_FLT = 4096L,
            DC_OPEN_FLT = 8192L,
            DC_GEN_FLT = 16384L,
            RX_GND_FLT = 32768L,
            RX_SHRT_FLT = 65536L,
            RX_OPEN_FLT = 131072L,
            RX_GEN_FLT = 262144L,
            FIRST_CARD_UNLOCK = 524288L,
            EXTENDED_HELD_MODE = 1048576L,
            CIPHER_MODE = 2097152L,
            LOW_BATTERY = 4194304L,
            MOTOR_STALLED = 8388608L,
            READHEAD_OFFLINE = 16777216L,
            MRDT_OFFLINE = 33554432L,
            DC_OFFLINE = 67108864L,
        };

        /// <summary>
        /// Only flags listed here can appear among the decoded states, so any status bits above
        /// DC_OFFLINE are ignored.
        /// </summary>
        private static readonly Dictionary<ReaderStates, string> _statesDescrs = new Dictionary<ReaderStates, string>
        {
            {ReaderStates.ONLINE, "ONLINE"},
            {ReaderStates.MISMATCH, "MISMATCH"},
            {ReaderStates.CNTTAMPER, "CNTTAMPER"},
            {ReaderStates.PWR_FAIL, "PWR_FAIL"},
            {ReaderStates.TAMPER, "TAMPER"},
            {ReaderStates.FORCED, "FORCED"},
            {ReaderStates.HELD, "HELD"},
            {ReaderStates.AUX, "AUX"},
            {ReaderStates.AUX2, "AUX2"},
            {ReaderStates.AUX3, "AUX3"},
            {ReaderStates.BIO_VERIFY, "BIO_VERIFY"},
            {ReaderStates.DC_GND_FLT, "DC_GND_FLT"},
            {ReaderStates.DC_SHRT_FLT, "DC_SHRT_FLT"},
            {ReaderStates.DC_OPEN_FLT, "DC_OPEN_FLT"},
            {ReaderStates.DC_GEN_FLT, "DC_GEN_FLT"},
            {ReaderStates.RX_GND_FLT, "RX_GND_FLT"},
            {ReaderStates.RX_SHRT_FLT, "RX_SHRT_FLT"},
            {ReaderStates.RX_OPEN_FLT, "RX_OPEN_FLT"},
            {ReaderStates.RX_GEN_FLT, "RX_GEN_FLT"},
            {ReaderStates.FIRST_CARD_UNLOCK, "FIRST_CARD_UNLOCK"},
            {ReaderStates.EXTENDED_HELD_MODE, "EXTENDED_HELD_MODE"},
            {ReaderStates.CIPHER_MODE, "CIPHER_MODE"},
            {ReaderStates.LOW_BATTERY, "LOW_BATTERY"},
            {ReaderStates.MOTOR_STALLED, "MOTOR_STALLED"},
            {ReaderStates.READHEAD_OFFLINE, "READHEAD_OFFLINE"},
            {ReaderStates.MRDT_OFFLINE, "MRDT_OFFLINE"},
            {ReaderStates.DC_OFFLINE, "DC_OFFLINE"},
        };

        /// <summary>
        /// Holds the access mode from the configuration, set in getDeviceID and used by the
        /// MODE_DEF action; it stays 0 until getDeviceID runs.
        /// </summary>
        private int _defaultAccessMode;

        internal Reader(DRAREREX.Misc.Msg prms) : base(prms)
        {
            _defaultAccessMode = 0;
        }

        internal override void preProcessEvent(long eventSubType)
        {
            // Edits a copy of the current states, and notes whether the reader was offline before
            // any change, because the door-state cleanup below depends on that.
            var states = new HashSet<string>(_currentStates);
            var isOffline = states.Contains("OFFLINE");
            switch (eventSubType)
            {
                case 8:
                    states.Add("FORCED");
                    break;
                case 9:
                    states.Remove("FORCED");
                    break;
                case 10:
                    states.Add("HELD");
                    break;
                case 11:
                    states.Remove("HELD");
                    break;
                case 18:
                    states.Add("CNTTAMPER");
                    break;
                case 19:
                    states.Remove("CNTTAMPER");
                    break;
                case 20:
                    states.Add("PWR_FAIL");
                    break;
                case 21:
                    states.Remove("PWR_FAIL");
                    break;
                case 554: //DOOR_OPENED
                    states.Add("DOOR_OPENED");
                    break;
                case 555: //DOOR_CLOSED
                    states.Remove("DOOR_OPENED");
                    break;
                // Any other subtype leaves the states untouched, and nothing is sent.
                default:
                    return;
            }
            // While offline, DOOR_OPENED is dropped and ONLINE is not added back; for example,
            // {OFFLINE} with subtype 554 becomes {OFFLINE, DOOR_OPENED} and then {OFFLINE} again.
            if (isOffline)
            {
                states.Remove("DOOR_OPENED");
            }
            else if (states.Count == 0)
            {
                // An empty set means no condition remains; for example, {FORCED} followed by
                // subtype 9 leaves nothing, so the set becomes {ONLINE}.
                states.Add("ONLINE");
            }
            else if (states.Count > 1)
            {
                // ONLINE is kept only as the sole state; for example, {ONLINE} followed by subtype
                // 10 becomes {HELD}.
                states.Remove("ONLINE");
            }
            CompareAndSendNewStates(states.ToList(), "preProcessEvent");
        }
        protected override int getDeviceID(CfgObjects.LNLReader cfgObject)
        {
            // Besides returning the ID, this stores the configured access mode for later MODE_DEF
            // requests.
            _defaultAccessMode = cfgObject.AccessMode;
            return cfgObject.ReaderID;
        }
        /// <summary>
        /// Readers have no sub-device, so this is always 0.
        /// </summary>
        protected override int getSubDeviceID(CfgObjects.LNLReader cfgObject) { return 0; }
        protected override string elrevexTypeName { get { return "LNL_Reader"; } }
        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            var newStates = new List<string>();
            if (status.HasValue)
            {
                // HasFlag is true only when all the key's bits are set; because each key is a
                // single bit, every set bit that appears in the table yields its name.
                var statesFlags = (ReaderStates) status.Value;
                newStates.AddRange(_statesDescrs.Where(s=>statesFlags.HasFlag(s.Key)).Select(p=>p.Value));
            }
            // A null status, or one without the ONLINE bit, reports OFFLINE; for example, status
            // 16 gives TAMPER and OFFLINE.
            if (!newStates.Contains("ONLINE"))
            {
                newStates.Add("OFFLINE");
            }
            // As in preProcessEvent, ONLINE survives only when it is alone; for example, status 17
            // gives ONLINE and TAMPER, which reduces to TAMPER.
            if (newStates.Contains("ONLINE") && newStates.Count>1)
            {
                newStates.Remove("ONLINE");
            }

            return newStates;
        }

        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            // Each mode action maps to a fixed mode number from 0 to 5, and unrecognized actions
            // are ignored.
            switch (message.Action)
            {
                case "OPEN_DOOR": executeMethod("OpenDoor", null); break;
                case "MODE_LOCK": executeMethod("SetMode", new MethodArgs<int>(0)); break;
                case "MODE_CARD": executeMethod("SetMode", new MethodArgs<int>(1)); break;
                case "MODE_POC": executeMethod("SetMode", new MethodArgs<int>(2)); break;
                case "MODE_PAC": executeMethod("SetMode", new MethodArgs<int>(3)); break;
                case "MODE_UNLOCK": executeMethod("SetMode", new MethodArgs<int>(4)); break;
                case "MODE_FAC": executeMethod("SetMode", new MethodArgs<int>(5)); break;
                // Sends the mode stored from the configuration rather than a fixed number.
                case "MODE_DEF": executeMethod("SetMode", new MethodArgs<int>(_defaultAccessMode)); break;
                case "GET_STATUS": RefreshStates(); break;
            }
        }

        protected override object getControlPropValueMap()
        {
            // The panel's ElrevexID and this reader's ElrevexID together identify the reader for
            // control calls.
            return new Pair<int, int>(GetParent<Panel>().ElrevexID, ElrevexID);
        }
    }
}
