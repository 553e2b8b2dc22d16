/*
 * Holds seven string keys, each equal to its member name: readerNumber, dopId, dopFloorId and
 * dopSourceSideId, then virtualReader, floor and autoSendRcgifFrame.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class Reader2DopTable
	{
		public const string readerNumber = "readerNumber";
		public const string dopId = "dopId";
		public const string dopFloorId = "dopFloorId";
		public const string dopSourceSideId = "dopSourceSideId";

		public const string virtualReader = "virtualReader";
		public const string floor = "floor";
		public const string autoSendRcgifFrame = "autoSendRcgifFrame";
	}
}
