/*
 * State names reported in notices for areas, zones and the panel, including connection and power
 * supply states.
 */
namespace Zenbebex.SPC.run.Intellect.Notices
{
    internal static class States
    {
        internal const string SET = "SET";
        internal const string UNSET = "UNSET";
        internal const string PARTSET_A = "PARTSET_A";
        internal const string PARTSET_B = "PARTSET_B";

        /// <summary>
        /// Zone.OnStateChangedMsg returns these names for the matching ZoneState values, and
        /// OFFLINE for any value it does not map.
        /// </summary>
        internal const string ISOLATE = "ISOLATE";
        internal const string INHIBIT = "INHIBIT";
        internal const string OFFLINE = "OFFLINE";
        internal const string ALARM = "ALARM";
        internal const string ALARM_CONFIRMED = "ALARM_CONFIRMED";
        internal const string TROUBLE = "TROUBLE";
        internal const string CLOSED = "CLOSED";
        internal const string OPEN = "OPEN";
        internal const string SHORT = "SHORT";
        internal const string FAULT = "FAULT";

        internal const string RESET = "RESET";
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string TAMPER = "TAMPER";
        internal const string ENGINEER_MODE = "ENGINEER_MODE";
        internal const string PSU_BATTERY = "PSU_BATTERY";
        internal const string PSU_MAIN = "PSU_MAIN";
    }
}
