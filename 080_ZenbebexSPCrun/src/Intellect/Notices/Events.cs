/*
 * Event code names reported as notices, with a helper that turns a bare code into the prefixed
 * event name.
 */
namespace Zenbebex.SPC.run.Intellect.Notices
{
    internal static class Events
    {
        private const string EVENT_PREFIX = "EVENT";
        private const string EVENT_SEPARATOR = "_";

        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string ENABLE = "ENABLE";
        internal const string DISABLE = "DISABLE";
        internal const string FAILURE = "FAILURE";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string CONNECTED = "CONNECTED";
        internal const string EXECUTING_COMMAND = "EXECUTING_COMMAND";
        internal const string COMMAND_COMLETED = "COMMAND_COMLETED";
        internal const string COMMAND_ERROR = "COMMAND_ERROR";


        /// <summary>
        /// Joins the prefix and the code with the separator, so CreateEvent(Events.CONNECTED)
        /// yields "EVENT_CONNECTED"; a null code gives "EVENT_" because string.Join treats null
        /// elements as empty.
        /// </summary>
        internal static string CreateEvent(string code) => string.Join(EVENT_SEPARATOR, new[] { EVENT_PREFIX, code });

    }
}
