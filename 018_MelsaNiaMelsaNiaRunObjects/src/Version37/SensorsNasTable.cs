/*
 * Holds eight constant string keys for sensor records, mixing camel case such as "numerWej" with
 * underscored keys such as "entry_delay", so each literal must be matched exactly.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class SensorsNasTable
	{
		public const string ID = "id";
		public const string NUMER_WEJ = "numerWej";
		public const string KONF_WEJ = "konfWej";
		public const string BLOCK_RDR_BITS = "blockRdrBits";
		public const string ACTION = "action";
		public const string ENTRY_DELAY = "entry_delay";
		public const string EXIT_DELAY = "exit_delay";
		public const string SENSITIVITY = "sensitivity";
	}
}
