/*
 * Names the configuration keys, such as ip, port and address, as assembly-internal string
 * constants.
 */
namespace QuadeDor
{
    static class Params
    {
        internal const string IP = "ip";
        internal const string NAME = "name";
        internal const string PORT = "port";
        internal const string PING = "ping";
        internal const string TIME_RECONNECT = "time_reconnect";
        internal const string ADDRESS = "address";
    }
}
