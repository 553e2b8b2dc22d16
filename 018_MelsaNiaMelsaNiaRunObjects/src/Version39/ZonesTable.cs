/*
 * Column names for zones, with a name length limit of 64.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class ZonesTable
    {
        internal const string ID = "id";
        internal const string NAZWA = "nazwa";

        internal const int ZONE_NAME_MAX_LENGTH = 64;
    }
}
