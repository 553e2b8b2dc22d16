/*
 * Four field names: a timezone link, a begin and end pair, and Days.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxWeekScheduleItemTable
  {
    internal const string TimezoneId = "TimezoneId";
    internal const string Begin = "Begin";
    internal const string End = "End";
    internal const string Days = "Days";
  }
}
