/*
 * Event name constants that the state tracker sends to its owner object as message names. Each
 * value equals its identifier, so a string from this class compares equal to the same-named string
 * in the states and reacts classes.
 */
namespace QuadeDor {
    internal abstract class IntrepidEvents {
        /// <summary>
        /// ARMED and UNARMED are the events MultiState raises when the Unarmed bit clears or sets.
        /// Each is dropped when its segment notify setting is off.
        /// </summary>
        internal const string ARMED = "ARMED";
        internal const string UNARMED = "UNARMED";
        internal const string ALARM = "ALARM";
        internal const string NORM = "NORM";
        internal const string SET_ALARM_POINT = "SET_ALARM_POINT";
        internal const string DEL_ALL_AP = "DEL_ALL_AP";
        internal const string DEL_ALARM_POINT = "DEL_ALARM_POINT";
        /// <summary>
        /// CABLE_FAULT and CABLE_NORM are raised when the Cable bit sets and clears. The state
        /// reported for a cable fault is ALARM rather than a cable-specific name.
        /// </summary>
        internal const string CABLE_FAULT = "CABLE_FAULT";
        internal const string CABLE_NORM = "CABLE_NORM";
        internal const string TAMPER_ALARM = "TAMPER_ALARM";
        internal const string TAMPER_NORM = "TAMPER_NORM";
        internal const string TRAP_ALARM = "TRAP_ALARM";
        internal const string TRAP_NORM = "TRAP_NORM";
        /// <summary>
        /// UTIL_ACTIVE marks the Util bit being set and UTIL_INACTIVE marks it clearing.
        /// </summary>
        internal const string UTIL_ACTIVE = "UTIL_ACTIVE";
        internal const string UTIL_INACTIVE = "UTIL_INACTIVE";
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string INVALID = "INVALID";
        internal const string BAD_EVENT = "BAD_EVENT";
        internal const string DEVICE_TIME = "DEVICE_TIME";
        internal const string INITIALIZED = "INITIALIZED";
        /// <summary>
        /// Each NORM/ALARM pair here follows one sub-state bit: the ALARM name is sent when the bit
        /// sets and the NORM name when it clears. They are handled in a fixed order: tamper,
        /// service, sensor, trap, path, aux.
        /// </summary>
        internal const string SENSOR_NORM = "SENSOR_NORM";
        internal const string SENSOR_ALARM = "SENSOR_ALARM";
        internal const string PATH_NORM = "PATH_NORM";
        internal const string PATH_ALARM = "PATH_ALARM";
        internal const string AUX_NORM = "AUX_NORM";
        internal const string AUX_ALARM = "AUX_ALARM";
        internal const string SERVICE_NORM = "SERVICE_NORM";
        internal const string SERVICE_ALARM = "SERVICE_ALARM";
        internal const string DISCOVER_STATUS = "DISCOVER_STATUS";
        internal const string PARSE_ERROR = "PARSE_ERROR";
        internal const string CABLE_A_ALARM = "CABLE_A_ALARM";
        internal const string CABLE_A_NORM = "CABLE_A_NORM";
        internal const string CABLE_B_ALARM = "CABLE_B_ALARM";
        internal const string CABLE_B_NORM = "CABLE_B_NORM";
        internal const string MTP_FAILURE = "MTP_FAILURE";
        internal const string MTP_NORM = "MTP_NORM";
        //330 events
        internal const string TOOL_ACTIVE = "TOOL_ACTIVE";
        internal const string TOOL_INACTIVE = "TOOL_INACTIVE";
        internal const string LOST = "LOST";
        internal const string LINK_OK = "LINK_OK";
        internal const string CELLS_STATUS = "CELLS_STATUS";
        internal const string PORT_OPENED = "PORT_OPENED";
        internal const string PORT_FAILED = "PORT_FAILED";
        internal const string BACKUP_OPENED = "BACKUP_OPENED";
        internal const string BACKUP_FAILED = "BACKUP_FAILED";
        internal const string SEARCH_BEGIN = "SEARCH_BEGIN";
        internal const string SEARCH_END = "SEARCH_END";
        internal const string PROGRESS = "PROGRESS";
        internal const string ERROR = "ERROR";
        internal const string ALARM_DISTANCE = "ALARM_DISTANCE";
        internal const string EXT_ALARM = "EXT_ALARM";
        internal const string FALSE_ALARM = "FALSE_ALARM";
        internal const string END_EXT_ALARM = "END_EXT_ALARM";
    }
}
