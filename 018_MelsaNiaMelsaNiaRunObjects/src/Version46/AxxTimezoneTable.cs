/*
 * One field name. NAME holds Name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxTimezoneTable
  {
    internal const string NAME = "Name";
  }
}
