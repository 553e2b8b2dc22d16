/*
 * Reaction names, each value equal to its constant name, so renaming a constant does not change
 * the string sent or matched.
 */
namespace QuadeDor.suprema_run {
    static class SupremaReacts {
        internal const string RECONNECT = "RECONNECT";
        internal const string LOCK = "LOCK";
        internal const string UNLOCK = "UNLOCK";
        /// <summary>
        /// WRITE_USERS and WRITE_USERS_DEVICE form a pair, as do GET_EVENTS and GET_EVENTS_DEVICE,
        /// each adding a device-specific form.
        /// </summary>
        internal const string WRITE_USERS = "WRITE_USERS";
        internal const string WRITE_USERS_DEVICE = "WRITE_USERS_DEVICE";
        internal const string SET_TIME = "SET_TIME";
        internal const string GET_DEVICE_ID = "GET_DEVICE_ID";
        /// <summary>
        /// OPEN/CLOSE and RELAY_ON/RELAY_OFF come in pairs, like the onoff flag that DoorControl
        /// and RelayControl take.
        /// </summary>
        internal const string OPEN = "OPEN";
        internal const string CLOSE = "CLOSE";
        internal const string RELAY_ON = "RELAY_ON";
        internal const string RELAY_OFF = "RELAY_OFF";
        internal const string RESET = "RESET";
        internal const string UPDATE_TEMPLATE = "UPDATE_TEMPLATE";
        internal const string GET_EVENTS = "GET_EVENTS";
        internal const string GET_EVENTS_DEVICE = "GET_EVENTS_DEVICE";
        internal const string IMPORT_USERS_FROM_DB = "IMPORT_USERS_FROM_DB";
        internal const string INITS_PASSED = "INITS_PASSED";
    } 
}
