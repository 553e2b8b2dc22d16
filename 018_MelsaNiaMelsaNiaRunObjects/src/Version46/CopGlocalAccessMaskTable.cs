/*
 * Two field names, systemState and floor.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class CopGlocalAccessMaskTable
  {
    internal const string systemState = "systemState";
    internal const string floor = "floor";
  }
}
