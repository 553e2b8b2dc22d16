/*
 * Column names for zone outputs: zone, device and output ids, time in seconds, type, name and
 * output number.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class ZonesOutputsTable
    {
        internal const string ID = "id";
        internal const string ID_STREFY = "id_strefy";
        internal const string ID_DEV = "id_dev";
        internal const string ID_OUT = "id_out";
        internal const string TIME_SEC = "time_sec";
        internal const string TYP = "typ";
        internal const string NAZWA = "nazwa";
        internal const string NUMER_WYJSCIA = "numerWyjscia";

        /// <summary>
        /// Length limit for the nazwa column, which nothing here checks.
        /// </summary>
        internal const int NAME_MAX_LENGTH = 128;
    }
}
