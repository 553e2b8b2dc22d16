/*
 * Two field names. FLOOR holds lowercase floor.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class DopGlobalAccessMaskTable
  {
    internal const string systemState = "systemState";
    internal const string FLOOR = "floor";
  }
}
