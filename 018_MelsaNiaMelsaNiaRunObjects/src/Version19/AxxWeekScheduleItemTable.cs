/*
 * Names a week schedule item's TimezoneId, Begin, End and Days fields. Begin and End share their
 * spelling with the person table's bounds.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
    internal static class AxxWeekScheduleItemTable
    {
        #region Fields

        public const string TimezoneId = "TimezoneId";
        public const string Begin = "Begin";
        public const string End = "End";
        public const string Days = "Days";

        #endregion Fields
    }
}
