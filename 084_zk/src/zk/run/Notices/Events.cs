/*
 * Event names as string constants. SYSTEM_MESSAGE and SPR_DYNAMIC_MESSAGE hold shorter values than
 * their member names.
 */
namespace zk.run.Notices
{
    internal static class Events
    {
        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string SYSTEM_MESSAGE = "SYS_MSG";
        internal const string CARD_READING = "CARD_READING";
        internal const string SPR_DYNAMIC_MESSAGE = "SPR_DYN_MSG";
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
    }
}
