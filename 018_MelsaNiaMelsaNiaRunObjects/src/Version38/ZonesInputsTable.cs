/*
 * Holds six string keys for zone input records plus NAME_MAX_LENGTH, the only int member, set to
 * 128.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class ZonesInputsTable
	{
		public const string ID = "id";
		public const string ID_STREFY = "id_strefy";
		public const string ID_URZADZENIA = "id_urzadzenia";
		public const string NUMER_WEJSCIA = "numerWejscia";
		public const string AKTYWNY = "aktywny";
		public const string NAZWA = "nazwa";
		public const int NAME_MAX_LENGTH = 128;
	}
}
