/*
 * Holds systemState, dopId, dopFloorId and floor keys, each value equal to its member name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class DopSpecificAccessMaskTable
	{
		public const string systemState = "systemState";
		public const string dopId = "dopId";
		public const string dopFloorId = "dopFloorId";
		public const string floor = "floor";
	}
}
