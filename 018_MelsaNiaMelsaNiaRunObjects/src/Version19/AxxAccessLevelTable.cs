namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
    /// <summary>
    /// Pola tabeli w bazie dancyh dla poziomow dostepu.
    /// </summary>
    internal static class AxxAccessLevelTable
    {
        #region Fields

        /// <summary>
        /// Id and tag are still columns of this table in this schema generation.
        /// </summary>
        public const string Id = "Id";
        public const string Name = "Name";
        public const string Tag = "tag";

        #endregion Fields
    }
}
