/*
 * Holds parameter key strings, grouped as command and init keys, device identity, connection and
 * controller settings, door settings, and fingerprint data. Several identifiers differ from their
 * key text: MODEL is devmodel, TYPE is devtype, IPPORT is port and QUARANTINE_MODE is
 * carantine_mode. The key text, not the identifier, is the value that gets compared or sent.
 */
namespace QuadeDor
{
	static class MelnonexParams
	{
		/// <summary>
		/// This is the only key here that begins with an underscore.
		/// </summary>
		internal const string CMD_NAME = "_cmd_name";
		internal const string INITIAL_STATE = "initial_state";

		internal const string MODEL = "devmodel";
		internal const string SERIAL = "serial";
		internal const string MAC = "mac";
		internal const string TYPE = "devtype";
		internal const string SWVERSION = "swversion";

		internal const string PROTOCOL = "protocol";
		internal const string IP = "ip";
		internal const string MASK = "mask";
		internal const string GATE = "gate";
		internal const string IPPORT = "port";
		internal const string LOGIN = "login";
		internal const string PASSWORD = "password";
		internal const string QUARANTINE_MODE = "carantine_mode";
		internal const string SPR_DYNAMIC = "spr_dynamic";
		internal const string NUM_ACCESS_CTRL = "num_access_ctrl";

		/// <summary>
		/// NUMBER through TEMPERATURE_UNIT make up the door settings group; the two REMOTE_TIMEZONE
		/// keys differ only by the _enabled suffix.
		/// </summary>
		internal const string NUMBER = "number";
		internal const string OPEN_METHOD = "open_method";
		internal const string UNLOCK_HOLD = "unlock_hold";
		internal const string CLOSE_TIMEOUT = "close_timeout";
		internal const string OPEN_TIMEZONE = "open_timezone";
		internal const string CLOSED_TIMEZONE = "closed_timezone";
		internal const string REMOTE_TIMEZONE = "remote_timezone";
		internal const string REMOTE_TIMEZONE_ENABLED = "remote_timezone_enabled";
		internal const string CONTROL_FLAGS = "control_flags";
		internal const string ACCESS_STATE = "access_state";
		internal const string TEMPERATURE = "temperature";
		internal const string TEMPERATURE_UNIT = "temperature_unit";

		internal const string FINGER_NUMBER = "finger_number";
		internal const string FINGER_DATA = "finger_data";
	}
}
