/*
 * Holds seven constants whose texts equal their identifiers. readerNumber, virtualReader and floor
 * share texts with Reader2CopTable, but each class's constants are separate, so editing a text
 * here leaves the other class unchanged.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class Reader2DopTable
	{
		internal const string readerNumber = "readerNumber";
		internal const string dopId = "dopId";
		internal const string dopFloorId = "dopFloorId";
		internal const string dopSourceSideId = "dopSourceSideId";
		internal const string virtualReader = "virtualReader";
		internal const string floor = "floor";
		internal const string autoSendRcgifFrame = "autoSendRcgifFrame";
		
	}
}
