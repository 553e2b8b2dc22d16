/*
 * Holds the column names of one table, plus ZONE_NAME_MAX_LENGTH, a limit of 64 that only callers
 * can apply.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    //ias_strefy
    static class ZonesTable
    {
        internal const int    ZONE_NAME_MAX_LENGTH = 64;
        internal const string ID    = "id";
        internal const string NAZWA = "nazwa";
    }
}
