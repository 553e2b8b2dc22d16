/*
 * Holds three reaction name constants, each string equal to its constant's name.
 */
namespace QuadeDor
{
    internal static class OpcReacts
    {
        internal const string INITS_PASSED = "INITS_PASSED";
        internal const string TREE_CHECKED = "TREE_CHECKED";
        internal const string CHANGE_VALUE = "CHANGE_VALUE";
    }
}
