/*
 * Event name constants for the keywatcher run code, covering port and connection status, key
 * synchronisation results, and system message or dialog notices; each value repeats its constant
 * name.
 */
namespace QuadeDor.keywatcher_run
{
    internal static class KWEvents
    {

        internal const string PORT_OPENED = "PORT_OPENED";
        internal const string OPEN_PORT_FAILED = "OPEN_PORT_FAILED";
        internal const string CONNECTION_LOST = "CONNECTION_LOST";
        internal const string CONNECTION_FIND = "CONNECTION_FIND";
        internal const string CONNEСTION_ERROR = "CONNECTION_ERROR";

        internal const string SYNCH_KEYS_SUCCESS = "SYNCH_KEYS_SUCCESS";
        internal const string SYNCH_KEYS_FAIL = "SYNCH_KEYS_FAIL";

        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string SHOW_DIALOG = "SHOW_DIALOG";
        internal const string HIDE_DIALOG = "HIDE_DIALOG";
        /// <summary>
        /// These two differ from the rest: their values are numeric strings rather than their
        /// names.
        /// </summary>
        internal const string KEY_REMOVE = "18";
        internal const string KEY_RETURN = "17";
    }
}
