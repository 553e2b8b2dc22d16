/*
 * Holds four constants whose texts equal their identifiers; dopId and dopFloorId also appear in
 * Reader2DopTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class DopSpecificAccessMaskTable
	{
		internal const string systemState = "systemState";
		internal const string dopId = "dopId";
		internal const string dopFloorId = "dopFloorId";
		internal const string floor= "floor";
	}
}
