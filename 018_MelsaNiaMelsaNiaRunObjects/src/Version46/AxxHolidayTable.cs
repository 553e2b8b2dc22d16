/*
 * One field name, Day, with a capitalized value.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxHolidayTable
  {
    internal const string Day = "Day";
  }
}
