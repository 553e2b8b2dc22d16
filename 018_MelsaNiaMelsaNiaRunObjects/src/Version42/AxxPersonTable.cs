/*
 * Column names for a person: id, Begin and End period, PIN code and pass mode.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class AxxPersonTable
    {
        internal const string Id = "Id";

        internal const string Begin = "Begin";

        internal const string End = "End";

        internal const string PinCode = "PinCode";

        internal const string PassMode = "passMode";
    }
}
