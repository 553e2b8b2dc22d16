/*
 * Holds two string keys, systemState and floor, each equal to its name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	internal static class CopGlocalAccessMaskTable
	{
		public const string systemState = "systemState";
		public const string floor = "floor";
	}
}
