/*
 * Six field names plus a length limit.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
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
    /// This is an int limit of 128, not a field name.
    /// </summary>
    internal const int NAME_MAX_LENGTH = 128;
  }
}
