/*
 * Holds two constants; FLOOR is uppercase here, but its text is lowercase "floor".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class DopGlobalAccessMaskTable
	{
		internal const string systemState = "systemState";
		internal const string FLOOR = "floor";
	}
}
