/*
 * Lists the state and command names used by events and nodes, and builds state keys from a name
 * and a state.
 */
namespace rennovio.run
{
    static class States
    {
        internal const string ONLINE = "ONLINE";
        internal const string OFFLINE = "OFFLINE";
        internal const string ISOLATED = "ISOLATED";
        internal const string SYSTEM_ALARM = "SYSTEM_ALARM";
        internal const string SENSOR_ALARM = "SENSOR_ALARM";
        internal const string SENSOR_ALARM_POS = "SENSOR_ALARM_POS";
        internal const string ZONE_ALARM = "ZONE_ALARM";
        internal const string ZONE_EVENT = "ZONE_EVENT";

        internal const string RESET = "RESET";
        internal const string SET_ALARM_POINT = "SET_ALARM_POINT";
        /// <summary>
        /// The value DEL_ALL_AP differs from the identifier, so compare against the constant rather
        /// than a spelled-out name.
        /// </summary>
        internal const string DELETE_ALARM_POINT_ALL = "DEL_ALL_AP";
        internal const string DELETE_ALARM_POINT = "DEL_ALARM_POINT";

        internal const string ACTIVE = "ACTIVE";
        internal const string CONFIRMED = "CONFIRMED";
        internal const string UPDATED = "UPDATED";
        internal const string DEACTIVATED = "DEACTIVATED";
        internal const string CLEARED = "CLEARED";

        /// <summary>
        /// Unlike Events.GetEventMessage, this adds no MSG_ prefix: ZONE_ALARM and CLEARED give
        /// ZONE_ALARM_CLEARED.
        /// </summary>
        internal static string GetStateMessage(string name, string state)
        {
            return string.Format("{0}_{1}", name, state);
        }
    }
}
