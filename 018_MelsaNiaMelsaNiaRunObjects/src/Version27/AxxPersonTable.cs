/*
 * Names the person table's Id, its Begin and End bounds and PinCode, with each constant's value
 * matching its name exactly.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    /// <summary>
    /// Nazwy pol w tabeli user-ów
    /// </summary>
    internal static class AxxPersonTable
    {
        #region Fields

        public const string Id = "Id";
        public const string Begin = "Begin";
        public const string End = "End";
        public const string PinCode = "PinCode";

        #endregion Fields
    }
}
