/*
 * Column names for a table that ties a reader number and virtual reader to a call type and a
 * bypass call type.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class Reader2CallTypeTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string virtualReader = "virtualReader";
        internal const string callType = "callType";
        internal const string callTypeBypass = "callTypeBypass";
    }
}
