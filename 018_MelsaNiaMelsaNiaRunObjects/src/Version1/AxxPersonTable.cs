/*
 * Names the person table's Id, Begin, End and PinCode fields, each value spelled exactly as its
 * constant.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxPersonTable
    {
        public const string Id = "Id";
        public const string Begin = "Begin";
        public const string End = "End";
        public const string PinCode = "PinCode";
    }
}
