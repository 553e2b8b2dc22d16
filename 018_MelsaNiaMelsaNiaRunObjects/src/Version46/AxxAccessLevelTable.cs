/*
 * One field name, Name, with a capitalized value.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxAccessLevelTable
  {
    internal const string Name = "Name";
  }
}
