namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    /// <summary>
    /// przechowuje nazwy pól dla tabeli uprawnien
    /// </summary>
    internal static class AxxAccessLevelTable
    {
        #region Fields

        /// <summary>
        /// Only Name is defined here.
        /// </summary>
        public const string Name = "Name";

        #endregion Fields
    }
}
