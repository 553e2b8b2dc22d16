/*
 * Event name strings; LINK_LOST and LINK_OK hold the same text as the same-named constants in
 * JalterexStates.
 */
namespace QuadeDor
{
	static class JalterexEvents
	{
		internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";

		internal const string LINK_LOST = "LINK_LOST";

		internal const string LINK_OK = "LINK_OK";
	}
}
