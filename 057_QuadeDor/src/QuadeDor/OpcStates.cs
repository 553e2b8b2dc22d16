/*
 * Holds five state name constants, each string equal to its constant's name.
 */
namespace QuadeDor
{
    internal static class OpcStates
    {
        internal const string ONLINE = "ONLINE";
        internal const string OFFLINE = "OFFLINE";
        internal const string NORMAL = "NORMAL";
        internal const string UNUSED = "UNUSED";
        internal const string ALARMED = "ALARMED";
    }
}
