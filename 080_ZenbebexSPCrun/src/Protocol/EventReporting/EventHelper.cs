/*
 * Classifies the two-character event codes carried in event frames by the kind of object that
 * raised them. A fixed map pairs each code constant with Panel, Zone or Area. GetSourceType reads
 * that map and IsEventCode tests membership in it. IsAlertCode picks out the two codes for which
 * EventRequest may substitute the extended code from the same message. The map is built once, when
 * the class is first used, and is only read afterwards.
 */
namespace Zenbebex.SPC.run.Protocol.EventReporting
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds no state besides the read-only map, so each method's result depends only on its
    /// argument.
    /// </summary>
    internal static class EventHelper
    {
        #region Constants
        /// <summary>
        /// Each constant is code text as it appears in the event group of an EventRequest message.
        /// That group admits exactly two word characters, so a code of any other length could never
        /// be matched there.
        /// </summary>
        private const string AC_RESTORAL = "AR";
        private const string AC_TROUBLE = "AT";
        private const string NETWORK_RESTORAL = "NR";
        private const string NETWORK_FAILURE = "NT";
        /// <summary>
        /// ALERT_CLOSE and ALERT_REOPEN are the only codes IsAlertCode tests for. When an event
        /// carries one of them, EventRequest replaces it with the message's extended code if that
        /// code is known.
        /// </summary>
        private const string ALERT_CLOSE = "SD";
        private const string ALERT_REOPEN = "SO";
        private const string POWER_SUPPLY_TROUBLE = "YP";
        private const string POWER_SUPPLY_RESTORED = "YQ";
        private const string SYSTEM_BATTERY = "YR";
        /// <summary>
        /// From here through ZONE_SHORT every constant is mapped to Zone, and the nine constants
        /// above are mapped to Panel.
        /// </summary>
        private const string BURGLARY_ALARM = "BA";
        private const string BURGLARY_BYPASS = "BB";
        private const string BURGLARY_TROUBLE_RESTORE = "BJ";
        private const string BURGLARY_RESTORAL = "BR";
        private const string BURGLARY_TROUBLE = "BT";
        private const string BURGLARY_UNBYPASS = "BU";
        private const string WIRELESS_LOST = "BZ";
        private const string CLOSING_KEYSWITCH = "CS";
        private const string FIRE_ALARM = "FA";
        private const string FIRE_BYPASS = "FB";
        private const string FIRE_TROUBLE_RESTORE = "FJ";
        private const string FIRE_RESTORAL = "FR";
        private const string FIRE_TROUBLE = "FT";
        private const string FIRE_UNBYPASS = "FU";
        private const string HOLDUP_ALARM = "HA";
        private const string HOLDUP_BYPASS = "HB";
        private const string HOLDUP_TROUBLE_RESTORE = "HJ";
        private const string HOLDUP_RESTORAL = "HR";
        private const string HOLDUP_TROUBLE = "HT";
        private const string HOLDUP_UNBYPASS = "HU";
        private const string PHONE_LINE_RESTORAL = "LR";
        private const string PHONE_LINE_TROUBLE = "LT";
        private const string MEDICAL_ALARM = "MA";
        private const string MEDICAL_BYPASS = "MB";
        private const string MEDICAL_TROUBLE_RESTORE = "MJ";
        private const string MEDICAL_RESTORAL = "MR";
        private const string MEDICAL_TROUBLE = "MT";
        private const string MEDICAL_UNBYPASS = "MU";
        private const string OPENING_KEYSWITCH = "OS";
        private const string PANIC_ALARM = "PA";
        private const string PANIC_BYPASS = "PB";
        private const string PANIC_TROUBLE_RESTORE = "PJ";
        private const string PANIC_RESTORAL = "PR";
        private const string PANIC_TROUBLE = "PT";
        private const string PANIC_UNBYPASS = "PU";
        private const string TAMPER_ALARM = "TA";
        private const string TAMPER_BYPASS = "TB";
        private const string ZONE_WALKED = "TP";
        private const string TAMPER_RESTORAL = "TR";
        private const string TAMPER_UNBYPASS = "TU";
        private const string UNTYPED_ZONE_ALARM = "UA";
        private const string UNTYPED_ZONE_BYPASS = "UB";
        private const string UNTYPED_TROUBLE_RESTORE = "UJ";
        private const string UNTYPED_ZONE_RESTORAL = "UR";
        private const string UNTYPED_ZONE_TROUBLE = "UT";
        private const string UNTYPED_ZONE_UNBYPASS = "UU";
        private const string RF_INTERFERENCE_RESTORAL = "XH";
        private const string RF_RECEIVER_TAMPER_RESTORAL = "XJ";
        private const string RF_INTERFERENCE = "XQ";
        private const string RF_RECEIVER_TAMPER = "XS";
        private const string WIRELESS_BATTERY_LOW_RESTORA = "XR";
        private const string WIRELESS_BATTERY_LOW = "XT";
        private const string BELL_FAULT = "YA";
        private const string BELL_RESTORED = "YH";
        private const string ZONE_CLOSE = "ZC";
        private const string ZONE_DISCONNECT = "ZD";
        private const string ZONE_FAULT = "ZF";
        private const string ZONE_OUT_OF_BOUNDS = "ZI";
        private const string ZONE_MASKED = "ZM";
        private const string ZONE_UNSTABLE = "ZN";
        private const string ZONE_OPEN = "ZO";
        private const string ZONE_SHORT = "ZX";
        /// <summary>
        /// These last eight constants are the ones the map assigns to Area.
        /// </summary>
        private const string BURGLARY_VERIFIED = "BV";
        private const string CLOSE_AREA = "CG";
        private const string FAIL_TO_CLOSE = "CI";
        private const string LATE_TO_OPEN = "CT";
        private const string HOLD_UP_VERIFIED = "HV";
        private const string PERIMETER_ARMED = "NL";
        private const string OPEN_AREA = "OG";
        private const string WALKTEST_END = "TC";

        /// <summary>
        /// Holds seventy-nine entries: nine Panel, sixty-two Zone and eight Area. Each code must
        /// appear only once, because the collection initializer calls Add. A repeated key throws
        /// while this static field is initialised, and the type then fails with
        /// TypeInitializationException on first use. A constant not added here is unknown to both
        /// IsEventCode and GetSourceType.
        /// </summary>
        private static readonly Dictionary<string, EventSourceType> _eventCodeTypes =                   ///Event code to source type map
            new Dictionary<string, EventSourceType>
            {
                { AC_RESTORAL, EventSourceType.Panel },
                { AC_TROUBLE, EventSourceType.Panel },
                { NETWORK_RESTORAL, EventSourceType.Panel },
                { NETWORK_FAILURE, EventSourceType.Panel },
                { ALERT_CLOSE, EventSourceType.Panel },
                { ALERT_REOPEN, EventSourceType.Panel },
                { POWER_SUPPLY_TROUBLE, EventSourceType.Panel },
                { POWER_SUPPLY_RESTORED, EventSourceType.Panel },
                { SYSTEM_BATTERY, EventSourceType.Panel },

                { BURGLARY_ALARM, EventSourceType.Zone },
                { BURGLARY_BYPASS, EventSourceType.Zone },
                { BURGLARY_TROUBLE_RESTORE, EventSourceType.Zone },
                { BURGLARY_RESTORAL, EventSourceType.Zone },
                { BURGLARY_TROUBLE, EventSourceType.Zone },
                { BURGLARY_UNBYPASS, EventSourceType.Zone },
                { WIRELESS_LOST, EventSourceType.Zone },
                { CLOSING_KEYSWITCH, EventSourceType.Zone },
                { FIRE_ALARM, EventSourceType.Zone },
                { FIRE_BYPASS, EventSourceType.Zone },
                { FIRE_TROUBLE_RESTORE, EventSourceType.Zone },
                { FIRE_RESTORAL, EventSourceType.Zone },
                { FIRE_TROUBLE, EventSourceType.Zone },
                { FIRE_UNBYPASS, EventSourceType.Zone },
                { HOLDUP_ALARM, EventSourceType.Zone },
                { HOLDUP_BYPASS, EventSourceType.Zone },
                { HOLDUP_TROUBLE_RESTORE, EventSourceType.Zone },
                { HOLDUP_RESTORAL, EventSourceType.Zone },
                { HOLDUP_TROUBLE, EventSourceType.Zone },
                { HOLDUP_UNBYPASS, EventSourceType.Zone },
                { PHONE_LINE_RESTORAL, EventSourceType.Zone },
                { PHONE_LINE_TROUBLE, EventSourceType.Zone },
                { MEDICAL_ALARM, EventSourceType.Zone },
                { MEDICAL_BYPASS, EventSourceType.Zone },
                { MEDICAL_TROUBLE_RESTORE, EventSourceType.Zone },
                { MEDICAL_RESTORAL, EventSourceType.Zone },
                { MEDICAL_TROUBLE, EventSourceType.Zone },
                { MEDICAL_UNBYPASS, EventSourceType.Zone },
                { OPENING_KEYSWITCH, EventSourceType.Zone },
                { PANIC_ALARM, EventSourceType.Zone },
                { PANIC_BYPASS, EventSourceType.Zone },
                { PANIC_TROUBLE_RESTORE, EventSourceType.Zone },
                { PANIC_RESTORAL, EventSourceType.Zone },
                { PANIC_TROUBLE, EventSourceType.Zone },
                { PANIC_UNBYPASS, EventSourceType.Zone },
                { TAMPER_ALARM, EventSourceType.Zone },
                { TAMPER_BYPASS, EventSourceType.Zone },
                { ZONE_WALKED, EventSourceType.Zone },
                { TAMPER_RESTORAL, EventSourceType.Zone },
                { TAMPER_UNBYPASS, EventSourceType.Zone },
                { UNTYPED_ZONE_ALARM, EventSourceType.Zone },
                { UNTYPED_ZONE_BYPASS, EventSourceType.Zone },
                { UNTYPED_TROUBLE_RESTORE, EventSourceType.Zone },
                { UNTYPED_ZONE_RESTORAL, EventSourceType.Zone },
                { UNTYPED_ZONE_TROUBLE, EventSourceType.Zone },
                { UNTYPED_ZONE_UNBYPASS, EventSourceType.Zone },
                { RF_INTERFERENCE_RESTORAL, EventSourceType.Zone },
                { RF_RECEIVER_TAMPER_RESTORAL, EventSourceType.Zone },
                { RF_INTERFERENCE, EventSourceType.Zone },
                { RF_RECEIVER_TAMPER, EventSourceType.Zone },
                { WIRELESS_BATTERY_LOW_RESTORA, EventSourceType.Zone },
                { WIRELESS_BATTERY_LOW, EventSourceType.Zone },
                { BELL_FAULT, EventSourceType.Zone },
                { BELL_RESTORED, EventSourceType.Zone },
                { ZONE_CLOSE, EventSourceType.Zone },
                { ZONE_DISCONNECT, EventSourceType.Zone },
                { ZONE_FAULT, EventSourceType.Zone },
                { ZONE_OUT_OF_BOUNDS, EventSourceType.Zone },
                { ZONE_MASKED, EventSourceType.Zone },
                { ZONE_UNSTABLE, EventSourceType.Zone },
                { ZONE_OPEN, EventSourceType.Zone },
                { ZONE_SHORT, EventSourceType.Zone },

                { BURGLARY_VERIFIED, EventSourceType.Area },
                { CLOSE_AREA, EventSourceType.Area },
                { FAIL_TO_CLOSE, EventSourceType.Area },
                { LATE_TO_OPEN, EventSourceType.Area },
                { HOLD_UP_VERIFIED, EventSourceType.Area },
                { PERIMETER_ARMED, EventSourceType.Area },
                { OPEN_AREA, EventSourceType.Area },
                { WALKTEST_END, EventSourceType.Area }
            };
        #endregion

        #region Methods
        /// <summary> Get source type of event by its code </summary>
        internal static EventSourceType GetSourceType(string code)
        {
            EventSourceType type = EventSourceType.Panel;
            // For a code in the map, the result is its entry; for example, "CG" gives Area and
            // "AR" gives Panel. For a code absent from the map, TryGetValue writes
            // default(EventSourceType) into type, and that value is returned. A null code makes
            // the dictionary throw ArgumentNullException.
            _eventCodeTypes.TryGetValue(code, out type);

            // EventRequest.SourceType calls this on every read, so the type follows EventCode even
            // after an alert code has been swapped. "SD" gives Panel, while a swapped-in "BA"
            // gives Zone.
            return type;
        }

        /// <summary> Check whether code is an alert close or reopen code </summary>
        internal static bool IsAlertCode(string code)
        {
            // True only for "SO" and "SD". String == compares ordinally and is case-sensitive, so
            // "sd" gives false.
            return code == ALERT_REOPEN || code == ALERT_CLOSE;
        }

        /// <summary> Check whether code is a known event code </summary>
        internal static bool IsEventCode(string code)
        {
            // The null-or-whitespace test runs first because ContainsKey would throw on null. For
            // example, null, "" and "B" give false, "BA" gives true, and any two-character string
            // not in the map gives false.
            return !string.IsNullOrWhiteSpace(code) && code.Length == 2 && _eventCodeTypes.ContainsKey(code);
        }
        #endregion
    }
}
