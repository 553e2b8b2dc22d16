/*
 * Three field names. The uppercase identifiers hold lowercase values such as number.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    internal static class IO16InputTable
    {
        internal const string NUMBER = "number";
        internal const string CONFIGURATION = "configuration";
        internal const string SENSITIVITY = "sensitivity";
    }
}
