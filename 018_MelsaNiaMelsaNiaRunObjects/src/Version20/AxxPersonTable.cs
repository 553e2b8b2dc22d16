/*
 * Names only the person table's Begin, End and PinCode fields, each written exactly as its value.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    internal static class AxxPersonTable
    {
        #region Fields

        public const string Begin = "Begin";
        public const string End = "End";
        public const string PinCode = "PinCode";

        #endregion Fields
    }
}
