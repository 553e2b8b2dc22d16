/*
 * Holds systemState and floor keys; the floor member is named FLOOR here, in capitals.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class DopGlobalAccessMaskTable
	{
		public const string systemState = "systemState";
		public const string FLOOR = "floor";
	}
}
