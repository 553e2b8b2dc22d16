/*
 * Holds the only field name of the holiday table, Day.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxHolidayTable
    {
        public const string Day = "Day";
    }
}
