/*
 * Query strings sent to the panel. A log read puts 1 and a five-digit number after "LOGS?L", so 7
 * gives "LOGS?L100007", and CHECK_LOG matches number 0.
 */
namespace QuadeDor.run.Protocol
{
    static class Commands
    {
        internal const string CHECK_SENSOR_STATES = "SENSORSSTATE?";
        internal const string CHECK_DOOR_STATES = "DOORSSTATE?";
        internal const string CHECK_LOG = "LOGS?L100000";

        internal static string GetOpenDoorCommand(string doorId) { return string.Format("OPENDOOR {0}!", doorId);}
        internal static string GetReadLogCommand(int eventNumber) { return string.Format("LOGS?L1{0:00000}", eventNumber);}
    }
}
