/*
 * Holds the TimezoneId field name of shift work items.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    internal static class AxxShiftWorkItemTable
    {
        #region Fields

        public const string TimezoneId = "TimezoneId";

        #endregion Fields
    }
}
