/*
 * Holds the Day column key, the only column named here for holidays.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //axxHolidays
    static class AxxHolidayTable
    {
        internal const string Day = "Day";
    }
}
