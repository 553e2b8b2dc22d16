/*
 * Holds the column keys for rows that tie readerNumber and virtualReader to two call type columns,
 * plain and bypass.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //reader2calltype
    static class Reader2CallTypeTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string virtualReader = "virtualReader";
        internal const string callType = "callType";
        internal const string callTypeBypass = "callTypeBypass";
    }
}
