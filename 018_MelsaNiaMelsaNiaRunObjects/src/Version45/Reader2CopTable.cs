/*
 * Five field names that pair readerNumber with elevator, group, virtual-reader and floor names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class Reader2CopTable
  {
    internal const string readerNumber = "readerNumber";
    internal const string elevatorId = "elevatorId";
    internal const string groupId = "groupId";
    internal const string virtualReader = "virtualReader";
    internal const string floor = "floor";
  }
}
