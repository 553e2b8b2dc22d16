/*
 * Two field names and a name length limit.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    internal static class ZonesTable
    {
        internal const string ID = "id";
        internal const string NAZWA = "nazwa";

        /// <summary>
        /// The limit is 64, half the 128 used in ZonesInputsTable.
        /// </summary>
        internal const int ZONE_NAME_MAX_LENGTH = 64;
    }
}
