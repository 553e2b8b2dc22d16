/*
 * Defines event names as string constants, and each value is the same text as its own identifier.
 * They fall into groups: system messages, command progress, connection, credential kinds, alarm
 * conditions, access outcomes, and errors or user-record results. Because they are plain strings,
 * a change in spelling or case breaks equality with any matching text in MelnonexStates or
 * MelnonexReacts.
 */
using MelnonexExtLib;

namespace QuadeDor
{
	static class MelnonexEvents
	{
		internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
		internal const string CONFIRM_INIT = "CONFIRM_INIT";

		/// <summary>
		/// These are four command-progress names; nothing here ties any of them to a particular
		/// command.
		/// </summary>
		internal const string COMMAND_DONE = "COMMAND_DONE";
		internal const string COMMAND_FAIL = "COMMAND_FAIL";
		internal const string COMMAND_IN_PROGRESS = "COMMAND_IN_PROGRESS";
		internal const string COMMAND_STARTED = "COMMAND_STARTED";

		/// <summary>
		/// CONNECTED and DISCONNECTED have the same text as the MelnonexStates members.
		/// WRONG_DEVICE_CONNECTED differs from the WRONG_DEVICE state.
		/// </summary>
		internal const string CONNECTED = "CONNECTED";
		internal const string WRONG_DEVICE_CONNECTED = "WRONG_DEVICE_CONNECTED";
		internal const string DISCONNECTED = "DISCONNECTED";

		/// <summary>
		/// Credential kinds. CARD_PIN is its own string, so an equality test against CARD or PIN
		/// never matches it.
		/// </summary>
		internal const string FP = "FP";
		internal const string FACE = "FACE";
		internal const string CARD = "CARD";
		internal const string CARD_PIN = "CARD_PIN";
		internal const string PIN = "PIN";
		internal const string OPEN_DOOR = "OPEN_DOOR";

		/// <summary>
		/// ALARM, TAMPER, NOT_CLOSE and MALICIOUS each have a _RESET partner; DURESS and BREAK_IN
		/// have none.
		/// </summary>
		internal const string ALARM = "ALARM";
		internal const string ALARM_RESET = "ALARM_RESET";
		internal const string DURESS = "DURESS";
		internal const string BREAK_IN = "BREAK_IN";
		internal const string TAMPER = "TAMPER";
		internal const string TAMPER_RESET = "TAMPER_RESET";
		internal const string NOT_CLOSE = "NOT_CLOSE";
		internal const string NOT_CLOSE_RESET = "NOT_CLOSE_RESET";
		internal const string MALICIOUS = "MALICIOUS";
		internal const string MALICIOUS_RESET = "MALICIOUS_RESET";

		internal const string BUTTON = "BUTTON";
		internal const string FAMILY_SOFT = "FAMILY_SOFT";
		internal const string NOT_ACCESS = "NOT_ACCESS";
		internal const string REMOTE_ACCESS = "REMOTE_ACCESS";
		internal const string REMOTE_VERIFICATION_REQUEST = "REMOTE_VERIFICATION_REQUEST";
		internal const string REENTRY_ATTEMPT = "REENTRY_ATTEMPT";

		/// <summary>
		/// For failures, there are error names for adding, editing and removing users and for
		/// adding and removing timezones. Success names exist only for the three user operations.
		/// </summary>
		internal const string INNER_ERROR = "INNER_ERROR";
		internal const string EVENTS_READ_ERROR = "EVENTS_READ_ERROR";
		internal const string EVENTS_SUBSCRIBE_ERROR = "EVENTS_SUBSCRIBE_ERROR";
		internal const string IP_ADDRESS_FAIL = "IP_ADDRESS_FAIL";
		internal const string USER_ADDED = "USER_ADDED";
		internal const string USER_EDITED = "USER_EDITED";
		internal const string USER_REMOVED = "USER_REMOVED";
		internal const string USER_ADD_ERROR = "USER_ADD_ERROR";
		internal const string USER_EDIT_ERROR = "USER_EDIT_ERROR";
		internal const string USER_REMOVE_ERROR = "USER_REMOVE_ERROR";
		internal const string TZ_ADD_ERROR = "TZ_ADD_ERROR";
		internal const string TZ_REMOVE_ERROR = "TZ_REMOVE_ERROR";
		internal const string SPR_NOT_ACTUAL = "SPR_NOT_ACTUAL";
		internal const string EVENTS_READ_DONE = "EVENTS_READ_DONE";
		/// <summary>
		/// SCAN_FINGERPRINT_SUCCESS and SCAN_FINGERPRINT_ERROR start with the SCAN_FINGERPRINT
		/// command text from MelnonexReacts but are different strings, so an equality test between
		/// them fails.
		/// </summary>
		internal const string SCAN_FINGERPRINT_SUCCESS = "SCAN_FINGERPRINT_SUCCESS";
		internal const string SCAN_FINGERPRINT_ERROR = "SCAN_FINGERPRINT_ERROR";
	}
}
