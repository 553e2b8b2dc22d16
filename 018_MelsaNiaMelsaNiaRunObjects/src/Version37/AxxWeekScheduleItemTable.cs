/*
 * Holds the column keys for week schedule rows: a TimezoneId, a Begin and End pair, and Days.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //axxWeekScheduleItems
    static class AxxWeekScheduleItemTable
    {
        internal const string TimezoneId = "TimezoneId";
        internal const string Begin      = "Begin";
        internal const string End        = "End";
        internal const string Days       = "Days";
    }
}
