/*
 * State name strings; the two link values equal the same-named strings in JalterexEvents, so they
 * compare equal.
 */
namespace QuadeDor
{
	static class JalterexStates
	{
		internal const string LINK_OK = "LINK_OK";

		internal const string LINK_LOST = "LINK_LOST";

		internal const string ALARM = "ALARM";

		internal const string WARNING = "WARNING";
	}
}
