/*
 * Holds the column keys for virtual reader rows: the reader numbers, an output number with its
 * time, and a command reader with its id.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //kd_virtual_readers
    static class KdVirtualReaderTable
    { //`numRdr`, `numVirtualRdr`, `numOut`, `timeOut`

        internal const string NUM_RDR = "numRdr";
        internal const string NUM_VIRTUAL_RDR = "numVirtualRdr";
        internal const string NUM_OUT = "numOut";
        internal const string TIME_OUT = "timeOut";
        internal const string COMMAND_RDR = "commandRdr";
        internal const string COMMAND_RDR_ID = "commandRdrId";
    }
}
