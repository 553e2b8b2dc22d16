/*
 * Names a week schedule item's fields: its TimezoneId, the Begin and End bounds, and Days.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxWeekScheduleItemTable
    {
        public const string TimezoneId = "TimezoneId";
        public const string Begin = "Begin";
        public const string End = "End";
        public const string Days = "Days";
    }
}
