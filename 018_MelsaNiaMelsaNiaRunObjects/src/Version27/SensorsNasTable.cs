/*
 * Holds three name constants whose texts are camelCase forms of their identifiers.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
	static class SensorsNasTable
	{
		internal const string NUMER_WEJ = "numerWej";
		internal const string KONF_WEJ = "konfWej";
		internal const string BLOCK_RDR_BITS = "blockRdrBits";
	}
}
