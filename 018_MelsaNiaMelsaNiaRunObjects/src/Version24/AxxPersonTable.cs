/*
 * Names the person table's Id, the Begin and End bounds and PinCode, each value identical to its
 * constant name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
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
