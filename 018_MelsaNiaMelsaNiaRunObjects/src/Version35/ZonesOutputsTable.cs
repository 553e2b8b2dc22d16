/*
 * Holds the column-name constants for one table, plus a limit on name length. Lookups must use
 * these exact strings.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //ias_strefy_wyjscia
    static class ZonesOutputsTable
    {
        /// <summary>
        /// The limit of 128 only takes effect where a caller compares a name against it.
        /// </summary>
        internal const int NAME_MAX_LENGTH   = 128;
        internal const string ID             = "id";
        internal const string ID_STREFY      = "id_strefy";
        /// <summary>
        /// ID_DEV and ID_OUT are columns separate from NUMER_WYJSCIA, and each key names its own
        /// field.
        /// </summary>
        internal const string ID_DEV         = "id_dev";
        internal const string ID_OUT         = "id_out";
        internal const string TIME_SEC       = "time_sec";
        internal const string TYP            = "typ";
        internal const string NAZWA          = "nazwa";
        internal const string NUMER_WYJSCIA  = "numerWyjscia";
    }
}
