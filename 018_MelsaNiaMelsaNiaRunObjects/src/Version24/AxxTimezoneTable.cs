namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
    /// <summary>
    /// Nazwy pól tabeli strefy czasowej.
    /// </summary>
    internal static class AxxTimezoneTable
    {
        #region Fields

        /// <summary>
        /// Id and tag for timezones come from EntityTable.
        /// </summary>
        public const string NAME = "Name";

        #endregion Fields
    }
}
