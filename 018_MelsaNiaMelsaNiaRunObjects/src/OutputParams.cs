/*
 * Three output parameter keys, each an underscore-prefixed lower-case form of its constant name.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class OutputParams
    {
        internal const string TIME = "_time";
        internal const string COUNT = "_count";
        internal const string INVERT_ICON = "_invert_icon";
    }
}
