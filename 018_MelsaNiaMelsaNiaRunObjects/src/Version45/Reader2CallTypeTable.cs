/*
 * Four field names. Two of them, readerNumber and virtualReader, also appear in the other Reader2
 * tables.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  internal static class Reader2CallTypeTable
  {
    internal const string readerNumber = "readerNumber";
    internal const string virtualReader = "virtualReader";
    internal const string callType = "callType";
    internal const string callTypeBypass = "callTypeBypass";
  }
}
