namespace QuadeDor
{
	/// <summary>
	/// ALARM through MALICIOUS, CONNECTED and DISCONNECTED hold the same text as the matching
	/// MelnonexEvents names, so they compare equal.
	/// </summary>
	static class MelnonexStates
	{
		internal const string DISCONNECTED = "DISCONNECTED";
		internal const string CONNECTED = "CONNECTED";
		internal const string WRONG_DEVICE = "WRONG_DEVICE";
		internal const string UNKNOWN = "UNKNOWN";

		internal const string OPEN = "OPEN";
		internal const string CLOSE = "CLOSE";
		internal const string ABNORMAL = "ABNORMAL";

		internal const string ALARM = "ALARM";
		internal const string DURESS = "DURESS";
		internal const string BREAK_IN = "BREAK_IN";
		internal const string TAMPER = "TAMPER";
		internal const string NOT_CLOSE = "NOT_CLOSE";
		internal const string MALICIOUS = "MALICIOUS";
	}
}
