/*
 * Holds event name constants, each string equal to its constant's name, in three groups: system,
 * check and value-change events; custom, complex, simple, tracking and condition events; then
 * connection and subscription results.
 */
namespace QuadeDor
{
    internal static class OpcEvents
    {
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string CHECK_TREE = "CHECK_TREE";
        internal const string VALUE_CHANGED = "VALUE_CHANGED";

        internal const string CUSTOM_EVENT = "CUSTOM_EVENT";
        internal const string COMPLEX_EVENT = "COMPLEX_EVENT";
        internal const string SIMPLE_EVENT = "SIMPLE_EVENT";
        internal const string TRACKING_EVENT = "TRACKING_EVENT";
        internal const string CONDITION_EVENT = "CONDITION_EVENT";

        /// <summary>
        /// Each of disconnect, connect and subscribe has one success name and one _FAIL name.
        /// </summary>
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string DISCONNECT_FAIL = "DISCONNECT_FAIL";
        internal const string CONNECT_FAIL = "CONNECT_FAIL";
        internal const string CONNECTED = "CONNECTED";
        internal const string SUBSCRIBE_FAIL = "SUBSCRIBE_FAIL";
        internal const string SUBSCRIBED = "SUBSCRIBED";
    }
}
