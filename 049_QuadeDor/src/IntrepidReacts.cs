/*
 * Reaction name constants. ARMED and UNARMED share their strings with the event names, while
 * TURN_ON and TURN_OFF carry the shorter values ON and OFF, so matching must use the values rather
 * than the identifiers.
 */
namespace QuadeDor {
    internal abstract class IntrepidReacts {
        internal const string PROCESS_ALARM = "PROCESS_ALARM";
        internal const string GET_DT = "GET_DT";
        internal const string SET_DT = "SET_DT";
        internal const string REBOOT = "REBOOT";
        internal const string FLUSH = "FLUSH";
        internal const string LIGHT_CONFIG = "LIGHT_CONFIG";
        internal const string STOP_CONFIG = "STOP_CONFIG";
        internal const string ARMED = "ARMED";
        internal const string UNARMED = "UNARMED";
        internal const string AIM_ALARM = "AIM_ALARM";
        internal const string AIM_NORM = "AIM_NORM";
        internal const string TURN_ON = "ON";
        internal const string TURN_OFF = "OFF";
        internal const string ENABLE_EXT_ALARM_MODE = "ENABLE_EXT_ALARM_MODE";
        internal const string DISABLE_EXT_ALARM_MODE = "DISABLE_EXT_ALARM_MODE";
        internal const string ENABLE_EXT_ALARM = "ENABLE_EXT_ALARM";
        internal const string DISABLE_EXT_ALARM = "DISABLE_EXT_ALARM";
    }
}
