/*
 * Holds fixed string keys naming a root, a device and a rule.
 */
namespace QuadeDor
{
	static class JalterexDevices
	{
		internal const string ROOT = "JALTEREX";

		internal const string DEVICE = "JALTEREX_DEVICE";

		internal const string RULE = "JALTEREX_RULE";
	}
}
