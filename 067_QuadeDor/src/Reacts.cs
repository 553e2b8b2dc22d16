/*
 * Holds the two react names, PROCESS_ALARM and READ_CFG, as constants.
 */
namespace QuadeDor
{
    static class Reacts
    {
        internal const string PROCESS_ALARM = "PROCESS_ALARM";

        internal const string READ_CFG = "READ_CFG";
    }
}
