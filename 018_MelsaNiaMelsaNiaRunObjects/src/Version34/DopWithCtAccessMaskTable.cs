/*
 * Holds the four DopSpecificAccessMaskTable names plus callType, whose text matches
 * Reader2CallTypeTable.callType; each constant remains separate.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class DopWithCtAccessMaskTable
	{
		internal const string systemState = "systemState";
		internal const string dopId = "dopId";
		internal const string dopFloorId= "dopFloorId";
		internal const string floor = "floor";
		internal const string callType = "callType";		
	}
}
