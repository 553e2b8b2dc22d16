/*
 * Holds systemState and floor keys like CopGlocalAccessMaskTable, plus elevatorId and
 * elevatorGroupId.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class CopSpecificAccessMaskTable
	{
		public const string systemState = "systemState";
		public const string elevatorId = "elevatorId";
		public const string elevatorGroupId = "elevatorGroupId";
		public const string floor = "floor";
	}
}
