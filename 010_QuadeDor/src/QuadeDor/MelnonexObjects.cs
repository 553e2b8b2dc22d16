namespace QuadeDor
{
	/// <summary>
	/// Object type names. Unlike the event, command and state names, each carries the MELNONEX_
	/// prefix.
	/// </summary>
	static class MelnonexObjects
	{
		internal const string ROOT = "MELNONEX_ROOT";
		internal const string AC_CONTROLLER = "MELNONEX_AC_CONTROLLER";
		internal const string DOOR = "MELNONEX_DOOR";
	}
}
