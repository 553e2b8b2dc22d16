/*
 * Holds the same four keys as DopSpecificAccessMaskTable plus callType, each value equal to its
 * member name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class DopWithCtAccessMaskTable
	{
		public const string systemState = "systemState";
		public const string dopId = "dopId";
		public const string dopFloorId = "dopFloorId";
		public const string floor = "floor";
		public const string callType = "callType";
	}
}
