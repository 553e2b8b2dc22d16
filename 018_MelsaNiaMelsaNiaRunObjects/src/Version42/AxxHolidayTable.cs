/*
 * Holds only the Day column of the holiday table.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class AxxHolidayTable
    {
        internal const string Day = "Day";
    }
}
