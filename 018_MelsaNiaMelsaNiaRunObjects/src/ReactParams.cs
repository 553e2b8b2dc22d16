/*
 * Reaction parameter keys. SRC_SENDER differs from SENDER by its double-underscore prefix, so the
 * two strings never match each other.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class ReactParams
    {
        internal const string USER_ID = "user_id";
        internal const string SENDER = "sender";
        internal const string SRC_SENDER = "__src_sender";
        internal const string EVENT_ID = "event_id";
    }
}
