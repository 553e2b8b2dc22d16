/*
 * State names. CUSTOM_STATE is a prefix joined with a rule number, e.g. 3 gives STATE3.
 */
namespace QuadeDor
{
    internal class ModBusStates
    {
        internal const string NORMAL = "NORMAL";
        internal const string CUSTOM_STATE = "STATE";

        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
    }
}
