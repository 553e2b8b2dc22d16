/*
 * Holds five constants whose texts equal their identifiers; readerNumber, virtualReader and floor
 * repeat texts used in Reader2DopTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class Reader2CopTable
	{
		internal const string readerNumber = "readerNumber";
		internal const string elevatorId = "elevatorId";
		internal const string groupId = "groupId";
		internal const string virtualReader = "virtualReader";
		internal const string floor = "floor";		

	}
}
