/*
 * Three controller-name string constants, including an UNKNOWN value next to the two named kinds.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class CyrovexControllers
    {
        internal const string MELSANIA = "MelsaNia";
        internal const string CYROVEX_EWE4 = "Cyrovex EWE4";
        internal const string UNKNOWN = "UNKNOWN";
    }
}
