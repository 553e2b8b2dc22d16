/*
 * Groups the fixed strings used as event, state, object-type, react and parameter names. Each
 * class holds only constants, so the string values are what other code matches on.
 */
namespace tortavio.run.Intellect.Notices
{

    /// <summary>
    /// CONNECTED, DISCONNECTED, OPEN and CLOSED hold the same strings as in States, so a bare value
    /// cannot tell an event from a state.
    /// </summary>
    internal static class Events // Events (sent by service)
    {
        internal const string SERVER_RUNNING = "SERVER_RUNNING";
        internal const string SERVER_SHUTDOWN = "SERVER_SHUTDOWN";
        internal const string DEVICES = "DEVICES";
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string SEARCH_RUNNING = "SEARCH_RUNNING";
        internal const string SEARCH_COMPLETED = "SEARCH_COMPLETED";
        internal const string BARCODE_READ = "BARCODE_READ";
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string OPEN = "OPEN";
        internal const string CLOSED = "CLOSED";
    }

    internal static class States
    {
        internal const string CONNECTED = "CONNECTED";
        
        internal const string DISCONNECTED = "DISCONNECTED";

        internal const string OPEN = "OPEN";

        internal const string CLOSED = "CLOSED";
    }

    internal static class Objects
    {
        /// <summary>
        /// DEVICE is built from this value, so changing ROOT also changes the device object type.
        /// </summary>
        internal const string ROOT = "TORTAVIO";
        /// <summary>
        /// Device object type is built from the root, giving TORTAVIO_DEVICE.
        /// </summary>
        internal const string DEVICE = ROOT + "_DEVICE";
    }

    internal static class Reacts // Reacts (sended to service from clients)
    {
        /// <summary>
        /// CLOSE differs from the CLOSED string used by Events and States, while OPEN matches
        /// theirs.
        /// </summary>
        internal const string OPEN = "OPEN";
        internal const string CLOSE = "CLOSE";
        internal const string GET_TIME = "GET_TIME";
        internal const string SET_TIME = "SET_TIME";
        internal const string ASSIGN_DEVICES = "ASSIGN_DEVICES";
    }
    
    /// <summary>
    /// Each value equals its constant's name, REPEATE included as spelled.
    /// </summary>
    internal static class Consts
    {
        internal const string SESSION_ACCEPTED = "SESSION_ACCEPTED";
        internal const string ANYWAY_COMPLETE = "ANYWAY_COMPLETE";
        internal const string SESSION_REJECT = "SESSION_REJECT";
        internal const string SAVE_USER = "SAVE_USER";
        internal const string REPEATE = "REPEATE";
    }
    
    internal static class Params // Params (sended to client)
    {
        /// <summary>
        /// The first five names start with an underscore; ANALYSIS, DEVICE_KEY and LIST do not, and
        /// DEVICE_KEY maps to the shorter "key".
        /// </summary>
        internal const string IP_ADDRESS = "_ip_address";
        internal const string IP_PORT = "_ip_port";
        internal const string MAC_ADDRESS = "_mac_address";
        internal const string EXPECTED = "_expected";
        internal const string BARCODE = "_barcode";

        internal const string ANALYSIS = "analysis";
        internal const string DEVICE_KEY = "key";
        internal const string LIST = "list";
    }
}
