/*
 * Holds four name constants: ID's text is lowercase "id", and the rest are camelCase forms of
 * their identifiers.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
	static class SensorsNasTable
	{
		internal const string ID = "id";
		internal const string NUMER_WEJ = "numerWej";
		internal const string KONF_WEJ = "konfWej";
		internal const string BLOCK_RDR_BITS = "blockRdrBits";
	}
}
