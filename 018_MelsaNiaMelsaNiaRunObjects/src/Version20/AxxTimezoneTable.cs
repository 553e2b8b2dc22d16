namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    /// <summary>
    /// Nazwy pól tabeli strefy czasowej.
    /// </summary>
    internal static class AxxTimezoneTable
    {
        #region Fields

        /// <summary>
        /// Id for timezones comes from EntityTable in this generation.
        /// </summary>
        public const string NAME = "Name";

        #endregion Fields
    }
}
