/*
 * Five field names as string constants. They add callType to the four dop mask names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class DopWithCtAccessMaskTable
  {
    internal const string systemState = "systemState";
    internal const string dopId = "dopId";
    internal const string dopFloorId = "dopFloorId";
    internal const string floor = "floor";
    internal const string callType = "callType";
  }
}
