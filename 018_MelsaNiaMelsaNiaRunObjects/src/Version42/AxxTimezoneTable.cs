namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    /// Nazwy kolumn z tabeli "timezone"na serwerze
    /// </summary>
    internal static class AxxTimezoneTable
    {
        /// <summary>
        /// Nazwa strefy czasowej
        /// </summary>
        internal const string NAME = "Name";
    }
}
