/*
 * Eight field names and an int limit. ID_OUT and NUMER_WYJSCIA are separate names.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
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
    /// This limit is also 128.
    /// </summary>
    internal const int NAME_MAX_LENGTH = 128;
  }
}
