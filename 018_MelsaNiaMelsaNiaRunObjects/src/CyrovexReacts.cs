/*
 * Reaction names as string constants, each value identical to its constant name.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class CyrovexReacts
    {
        internal const string UPDATE_ACCOUNTS = "UPDATE_ACCOUNTS";

        internal const string CHECK_NETWORK = "CHECK_NETWORK";
    }
}
