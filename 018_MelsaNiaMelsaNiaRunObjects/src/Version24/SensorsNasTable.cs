/*
 * Holds three sensor field names, each a camel-case value behind an upper-case constant.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
    internal static class SensorsNasTable
    {
        public const string NUMER_WEJ = "numerWej";
        public const string KONF_WEJ = "konfWej";
        public const string BLOCK_RDR_BITS = "blockRdrBits";
    }
}
