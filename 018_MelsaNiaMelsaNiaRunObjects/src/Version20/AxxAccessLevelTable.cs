namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    /// <summary>
    /// Pola tabeli w bazie danych dla poziomow dostepu.
    /// </summary>
    internal static class AxxAccessLevelTable
    {
        #region Fields

        /// <summary>
        /// In this generation Id and the tag field live in EntityTable, not here.
        /// </summary>
        public const string Name = "Name";

        #endregion Fields
    }
}
