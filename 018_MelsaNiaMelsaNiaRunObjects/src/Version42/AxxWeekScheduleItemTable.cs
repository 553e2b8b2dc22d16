/*
 * Column names for a week schedule item: its timezone, Begin and End times, and Days.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class AxxWeekScheduleItemTable
    {
        internal const string TimezoneId = "TimezoneId";

        internal const string Begin = "Begin";

        internal const string End = "End";

        internal const string Days = "Days";
    }
}
