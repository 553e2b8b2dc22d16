namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
    /// <summary>
    /// przechowuje nazwy pól dla tabel TimeZone,AccessLevel i Person
    /// </summary>
    internal static class EntityTable
    {
        #region Fields

        /// <summary>
        /// In this generation the tag column is named "tag" again, unlike in Version20.
        /// </summary>
        public const string ID = "Id";
        public const string TAG = "tag";

        #endregion Fields
    }
}
