/*
 * Holds only the TimezoneId column of the shift work item table.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class AxxShiftWorkItemTable
    {
        internal const string TimezoneId = "TimezoneId";
    }
}
