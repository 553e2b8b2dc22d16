/*
 * Holds only the TimezoneId column key for shift work item rows.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //axxShiftWorkItems
    static class AxxShiftWorkItemTable
    {
        internal const string TimezoneId = "TimezoneId";
    }
}
