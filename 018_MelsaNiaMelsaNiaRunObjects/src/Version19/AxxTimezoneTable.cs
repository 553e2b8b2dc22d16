namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
    /// <summary>
    /// Nazwy pól tabeli strefy czasowej.
    /// </summary>
    internal static class AxxTimezoneTable
    {
        #region Fields

        /// <summary>
        /// Id, Name and tag are all columns of this table in this generation.
        /// </summary>
        public const string ID = "Id";
        public const string NAME = "Name";
        public const string TAG = "tag";

        #endregion Fields
    }
}
