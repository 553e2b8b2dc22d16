/*
 * Holds the column names of one table as compile-time string constants. Each value must be used
 * exactly as the column is spelled.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    //sensors_nas
    static class SensorsNasTable
    {
        internal const string ID             = "id";
        internal const string NUMER_WEJ      = "numerWej";
        internal const string KONF_WEJ       = "konfWej";
        internal const string BLOCK_RDR_BITS = "blockRdrBits";
        internal const string ACTION         = "action";
        /// <summary>
        /// ENTRY_DELAY and EXIT_DELAY use underscored values, unlike the camelCase values above
        /// them.
        /// </summary>
        internal const string ENTRY_DELAY    = "entry_delay";
        internal const string EXIT_DELAY     = "exit_delay";
    }
}
