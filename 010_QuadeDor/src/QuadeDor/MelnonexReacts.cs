/*
 * Holds command names in upper case, plus one parameter key, PRM_USER_ID, whose lowercase value
 * user_id sets it apart from the commands.
 */
namespace QuadeDor
{
	/// <summary>
	/// Command names. OPEN and CLOSE share their text with the MelnonexStates door states.
	/// </summary>
	static class MelnonexReacts
	{
		internal const string INIT_CONFIRMED = "INIT_CONFIRMED";
		internal const string SEARCH_DEVICES = "SEARCH_DEVICES";
		/// <summary>
		/// SCAN_FINGERPRINT equals neither SCAN_FINGERPRINT_SUCCESS nor SCAN_FINGERPRINT_ERROR in
		/// MelnonexEvents.
		/// </summary>
		internal const string SCAN_FINGERPRINT = "SCAN_FINGERPRINT";
        internal const string WRITE_USERS_DEVICE = "WRITE_USERS_DEVICE";
        internal const string UPDATE_DEVICE_INFO = "UPDATE_DEVICE_INFO";
		internal const string CLEAR_AC_LOG = "CLEAR_AC_LOG";
		internal const string CLEAR_ALARM_LOG = "CLEAR_ALARM_LOG";
        internal const string SYNC_TIME = "SYNC_TIME";
        internal const string OPEN = "OPEN";
		internal const string CLOSE = "CLOSE";
		/// <summary>
		/// OPEN_ALWAYS and CLOSE_ALWAYS are separate strings, so they are never equal to OPEN or
		/// CLOSE.
		/// </summary>
		internal const string OPEN_ALWAYS = "OPEN_ALWAYS";
		internal const string CLOSE_ALWAYS = "CLOSE_ALWAYS";
		internal const string CLEAR_ALARM = "CLEAR_ALARM";
		internal const string GET_SETTINGS = "GET_SETTINGS";
		internal const string SET_SETTINGS = "SET_SETTINGS";
		internal const string GRANT_ACCESS = "GRANT_ACCESS";
		internal const string DENY_ACCESS = "DENY_ACCESS";

		internal const string PRM_USER_ID = "user_id";
	}
}
