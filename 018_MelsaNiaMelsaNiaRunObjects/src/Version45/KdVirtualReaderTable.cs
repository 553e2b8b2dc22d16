/*
 * Seven field names as string constants. NUM_RDR shares its value numRdr with KdReaderTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class KdVirtualReaderTable
  {
    internal const string NUM_RDR = "numRdr";
    internal const string NUM_VIRTUAL_RDR = "numVirtualRdr";
    internal const string NUM_OUT = "numOut";
    internal const string TIME_OUT = "timeOut";
    internal const string COMMAND_RDR = "commandRdr";
    internal const string COMMAND_RDR_ID = "commandRdrId";
    internal const string IOX_INPUT_NUMBER = "ioxInputNumber";
  }
}
