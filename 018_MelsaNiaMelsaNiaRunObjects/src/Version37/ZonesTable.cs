/*
 * Holds two string keys plus ZONE_NAME_MAX_LENGTH, set to 64.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class ZonesTable
	{
		public const string ID = "id";
		public const string NAZWA = "nazwa";
		public const int ZONE_NAME_MAX_LENGTH = 64;
	}
}
