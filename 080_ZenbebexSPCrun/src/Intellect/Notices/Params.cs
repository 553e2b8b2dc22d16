/*
 * Parameter keys for notice parameter dictionaries, such as address, port, transport layer, zone
 * number and timing values.
 */
namespace Zenbebex.SPC.run.Intellect.Notices
{
    internal static class Params
    {
        internal const string IP_ADDRESS = "ip_address";
        internal const string IP_PORT = "port";
        internal const string TRANSPORT_LAYER = "transport_layer";
        internal const string GATE = "gate";
        internal const string NUMBER = "number";
        internal const string PERIOD = "period";
        internal const string REPEAT = "repeat";
        internal const string POLL_MASTER = "poll_master";
        internal const string TIMEOUT = "timeout";
    }
}
