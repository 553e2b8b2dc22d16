/*
 * Holds the event-name strings used as message keys, and builds per-event keys by joining a name
 * and a state behind an MSG_ prefix.
 */
using DRAREREX.Misc;

namespace rennovio.run
{
    static class Events
    {
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";

        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string SDK_ERROR = "SDK_ERROR";
        internal const string MSG_TREE_REFRESHED = "MSG_TREE_REFRESHED";

        internal const string MSG_CONNECTED = "MSG_CONNECTED";
        internal const string MSG_DISCONNECTED = "MSG_DISCONNECTED";

        internal const string MSG_ONLINE = "MSG_ONLINE";
        internal const string MSG_OFFLINE = "MSG_OFFLINE";
        internal const string MSG_ISOLATED = "MSG_ISOLATED";

        /// <summary>
        /// For example, name ZONE_ALARM and state ACTIVE give MSG_ZONE_ALARM_ACTIVE; an empty name
        /// or state still leaves its underscore in place.
        /// </summary>
        internal static string GetEventMessage(string name, string state)
        {
            return string.Format("MSG_{0}_{1}", name, state);
        }
    }
}
