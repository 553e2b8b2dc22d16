/*
 * Holds eight string keys for zone output records plus the int NAME_MAX_LENGTH of 128, the same
 * value as in the zone input keys.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class ZonesOutputsTable
	{
		public const string ID = "id";
		public const string ID_STREFY = "id_strefy";
		public const string ID_DEV = "id_dev";
		public const string ID_OUT = "id_out";
		public const string TIME_SEC = "time_sec";
		public const string TYP = "typ";
		public const string NAZWA = "nazwa";
		public const string NUMER_WYJSCIA = "numerWyjscia";
		public const int NAME_MAX_LENGTH = 128;
	}
}
