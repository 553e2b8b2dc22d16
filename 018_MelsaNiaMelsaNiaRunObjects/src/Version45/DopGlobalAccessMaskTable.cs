/*
 * Two field names as string constants. FLOOR holds the lowercase text floor.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class DopGlobalAccessMaskTable
  {
    internal const string systemState = "systemState";
    internal const string FLOOR = "floor";
  }
}
