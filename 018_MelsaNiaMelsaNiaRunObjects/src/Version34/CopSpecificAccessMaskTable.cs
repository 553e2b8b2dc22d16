/*
 * Holds four constants whose texts equal their identifiers; systemState and floor reuse the texts
 * of CopGlocalAccessMaskTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class CopSpecificAccessMaskTable
	{
		internal const string systemState = "systemState";
		internal const string elevatorId = "elevatorId";
		internal const string elevatorGroupId = "elevatorGroupId";
		internal const string floor= "floor";
	}
}
