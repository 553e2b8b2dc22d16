/*
 * Holds two constants, systemState and floor, each with text identical to its identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class CopGlocalAccessMaskTable
	{
		internal const string systemState = "systemState";
		internal const string floor = "floor";
	}
}
