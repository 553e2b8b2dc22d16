/*
 * Action names for messages that register nodes send out, such as VALUE_CHANGED, CUSTOM_EVENT,
 * DEBUG_VALUE and OPERATION_ERROR. Each value is its constant's own name as text.
 */
namespace QuadeDor
{
    internal class ModBusEvents
    {
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string CUSTOM_EVENT = "CUSTOM_EVENT";
        internal const string VALUE_CHANGED = "VALUE_CHANGED";
        internal const string NO_CONNECTION = "NO_CONNECTION";

        /// <summary>
        /// These use the same text as the ModBusStates constants of the same names.
        /// </summary>
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";

        internal const string ADDRESS_ERROR = "ADDRESS_ERROR";
        internal const string VALUE_ERROR = "VALUE_ERROR";
        internal const string OPERATION_ERROR = "OPERATION_ERROR";

        internal const string DEBUG_VALUE = "DEBUG_VALUE";
    }
}
