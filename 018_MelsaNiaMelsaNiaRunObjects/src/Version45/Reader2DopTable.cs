/*
 * Seven field names. They pair readerNumber with dop, floor and auto-send names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class Reader2DopTable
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
