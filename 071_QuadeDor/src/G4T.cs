/*
 * Defines the string constants the QuadeDor code shares, grouped by role into static classes:
 * event names, object type names, parameter keys, reaction names, state names, and a few Symmetry
 * settings. The classes hold only constants, with no logic, and being internal they are visible
 * only inside this assembly.
 */
namespace QuadeDor {
    /// <summary>
    /// Each value is a const, so C# copies it into every using site when compiling. Changing one
    /// takes a rebuild of every place that reads it.
    /// </summary>
    internal static class Events {
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string SEND_CARD = "SEND_CARD";
        internal const string CONNECT = "CONNECT";
        internal const string DISCONNECT = "DISCONNECT";
        internal const string ALARM_PROC = "ALARM_PROC";
    }

    /// <summary>
    /// Every value here shares the SYMMETRY_ prefix, while each name is the part after it.
    /// </summary>
    internal static class Objects {
        internal const string SRV = "SYMMETRY_SRV";
        internal const string READER = "SYMMETRY_READER";
        internal const string DOOR = "SYMMETRY_DOOR";
        internal const string OUTPUT = "SYMMETRY_OUTPUT";
        internal const string PANEL = "SYMMETRY_PANEL";
        internal const string MONITOR = "SYMMETRY_MONITOR";
    }

    /// <summary>
    /// Keys are lowercase with underscores, unlike the uppercase values in the other classes. Any
    /// string compared against them must match that case exactly.
    /// </summary>
    internal static class Params {
        internal const string REACT_LIST = "react_list";
        internal const string REACT_OK = "react_ok";
        internal const string LOGIN = "login";
        internal const string PASSWORD = "password";
        internal const string URL = "url";
        internal const string ADDRESS = "address";
        internal const string PING = "ping";
        internal const string DEVICE_NAME = "device_name";
        internal const string UPDATE_EVENT_ID = "update_event_id";
        internal const string EVENT_ID = "event_id";
    }

    internal static class Reacts {
        internal const string PROCESS_ALARM = "PROCESS_ALARM";
        internal const string READ_REACT = "READ_REACT";
        internal const string READ_CFG = "READ_CFG";
        internal const string ACKNOWLEDGE_ALL = "ACKNOWLEDGE_ALL";
        internal const string CLEAR_ALL = "CLEAR_ALL";
        internal const string CLEAR_ALL_OBJ = "CLEAR_ALL_OBJ";
    }


    internal static class State {
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string ENABLED = "ENABLED";
        internal const string DOOR_FORCED = "DOOR_FORCED";
        internal const string ARM = "ARM";
        internal const string ALARM = "ALARM";
    }

    /// <summary>
    /// Unlike the classes above, the names here do not echo their values.
    /// </summary>
    internal static class Symmetry_const {
        internal const string REACT_CONTAINS = "SYMETRY";
        internal const string REACT_DESCRIPTION = "TEXT";
        /// <summary>
        /// This is a bare file name with no directory part.
        /// </summary>
        internal const string PATH_EVENTS = "Symmetry_routing.json";
    }
}
