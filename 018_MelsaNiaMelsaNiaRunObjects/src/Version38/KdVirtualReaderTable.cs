/*
 * Holds constant string keys for virtual reader records, the same as in Version37; each value is
 * compiled into its callers.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class KdVirtualReaderTable
	{
		public const string NUM_RDR = "numRdr";
		public const string NUM_VIRTUAL_RDR = "numVirtualRdr";

		public const string NUM_OUT = "numOut";
		public const string TIME_OUT = "timeOut";

		public const string COMMAND_RDR = "commandRdr";
		public const string COMMAND_RDR_ID = "commandRdrId";
	}
}
