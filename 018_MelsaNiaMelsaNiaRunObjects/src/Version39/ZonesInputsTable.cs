/*
 * Column names for a table of zone inputs, with a length limit for names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class ZonesInputsTable
    {
        internal const string ID = "id";
        internal const string ID_STREFY = "id_strefy";
        internal const string ID_URZADZENIA = "id_urzadzenia";
        internal const string NUMER_WEJSCIA = "numerWejscia";
        internal const string AKTYWNY = "aktywny";
        internal const string NAZWA = "nazwa";

        /// <summary>
        /// Limit of 128 for the nazwa column, which this type does not check.
        /// </summary>
        internal const int NAME_MAX_LENGTH = 128;
    }
}
