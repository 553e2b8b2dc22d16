/*
 * Holds the column-name constants for one table, plus a limit on name length. Lookups must use
 * these exact strings.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    //ias_strefy_wejscia
    static class ZonesInputsTable
    {
        /// <summary>
        /// Nothing in this class enforces the limit of 128; callers must check names against it.
        /// </summary>
        internal const int    NAME_MAX_LENGTH = 128;
        internal const string ID              = "id";
        internal const string ID_STREFY       = "id_strefy";
        internal const string ID_URZADZENIA   = "id_urzadzenia";
        internal const string NUMER_WEJSCIA   = "numerWejscia";
        internal const string AKTYWNY         = "aktywny";
        internal const string NAZWA           = "nazwa";
    }
}
