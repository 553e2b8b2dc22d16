/*
 * Event name strings for rules and reacts, plus a file-sent event. Each value equals its
 * constant's name, so the strings stay unchanged when a constant is renamed.
 */
namespace QuadeDor {
	internal static class Events {
		// rules
		internal const string TEMPLATE_ACTION = "TEMPLATE_ACTION";
		internal const string PUSH_BUTTON = "PUSH_BUTTON";
		internal const string ACTION_EXECUTED = "ACTION_EXECUTED";
		internal const string CHECK_PASSED = "CHECK_PASSED";

		// react events
		internal const string ACTIVATE = "ACTIVATE";
		internal const string DEACTIVATE = "DEACTIVATE";
		internal const string EVENT_APPROVED = "EVENT_APPROVED";

		internal const string FILE_SENT = "FILE_SENT";
	}
}
