/*
 * Event name strings for connection, logon, command failure, time, power, errors and log changes;
 * each value is spelled exactly like its constant's name.
 */
namespace DRAREREX.QuadeDor.Consts
{
	static class Events
	{
        internal const string CMD_FAIL = "CMD_FAIL";
        internal const string CHECK_INIT = "CHECK_INIT";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string CONNECTED = "CONNECTED";
        internal const string DATETIME = "DATETIME";
        internal const string FAILED_TO_LOGON = "FAILED_TO_LOGON";
        internal const string LOGGED_ON = "LOGGED_ON";
        internal const string SYSTEM_POWER = "SYSTEM_POWER";
        internal const string INTERNAL_ERROR = "INTERNAL_ERROR";
        internal const string CURRENT_LOG = "CURRENT_LOG";
	}
}
