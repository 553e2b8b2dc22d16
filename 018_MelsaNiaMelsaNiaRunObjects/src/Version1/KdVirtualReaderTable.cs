/*
 * Names the virtual reader fields. NUM_RDR has the same numRdr value as KdReaderTable, and
 * numVirtualRdr, numOut, timeOut and the command pair sit beside it.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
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
