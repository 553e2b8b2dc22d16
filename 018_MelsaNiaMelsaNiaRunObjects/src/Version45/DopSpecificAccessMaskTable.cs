/*
 * Four field names as string constants, each value spelled like its identifier.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class DopSpecificAccessMaskTable
  {
    internal const string systemState = "systemState";
    internal const string dopId = "dopId";
    internal const string dopFloorId = "dopFloorId";
    internal const string floor = "floor";
  }
}
