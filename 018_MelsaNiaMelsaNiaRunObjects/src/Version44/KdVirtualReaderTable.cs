/*
 * Column names for virtual readers: numRdr matches KdReaderTable.NUM_RDR, and each virtual reader
 * adds its own number, an output, a time and a command pair.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version44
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
