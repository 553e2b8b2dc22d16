/*
 * Column names for a table whose rows carry a reader number, a virtual reader number, an output
 * number, a timeout and a command with its id.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class KdVirtualReaderTable
    {
        internal const string NUM_RDR = "numRdr";
        internal const string NUM_VIRTUAL_RDR = "numVirtualRdr";
        internal const string NUM_OUT = "numOut";
        internal const string TIME_OUT = "timeOut";
        internal const string COMMAND_RDR = "commandRdr";
        internal const string COMMAND_RDR_ID = "commandRdrId";
    }
}
