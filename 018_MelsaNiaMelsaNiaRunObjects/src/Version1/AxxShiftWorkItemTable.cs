/*
 * Holds the TimezoneId field name for shift work item rows.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxShiftWorkItemTable
    {
        public const string TimezoneId = "TimezoneId";
    }
}
