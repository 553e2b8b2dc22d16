/*
 * Holds Day, the single holiday table field name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
    internal static class AxxHolidayTable
    {
        #region Fields

        public const string Day = "Day";

        #endregion Fields
    }
}
