/*
 * Holds six name constants. NUM_RDR has the same text "numRdr" as KdReaderTable.NUM_RDR, but it is
 * a separate constant and changes independently.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
	static class KdVirtualReaderTable
	{
		internal const string NUM_RDR = "numRdr";
		internal const string NUM_VIRTUAL_RDR = "numVirtualRdr";
		internal const string NUM_OUT = "numOut";
		internal const string TIME_OUT = "timeOut";
		internal const string COMMAND_RDR = "commandRdr";
		internal const string COMMAND_RDR_ID = "commandRdrId";
	}
}
