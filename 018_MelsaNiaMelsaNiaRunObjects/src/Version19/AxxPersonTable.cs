/*
 * Names the person table's Id, validity bounds Begin and End, and PinCode, each value matching its
 * constant.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version19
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
