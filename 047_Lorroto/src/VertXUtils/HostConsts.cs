/*
 * Holds the key names of the host connection settings, as lowercase underscore-joined words.
 */
namespace Lorroto.VertXUtils
{
    internal class HostConsts
    {
        internal const string CONN_ON_START = "connect_on_start";
        
        internal const string MAINTAIN_HOST_CONN = "maintain_host_connection";
        
        internal const string CONN_PORT = "connection_port";
        
        internal const string LISTEN_PORT = "listen_port";
        
        internal const string RECONN_INTERV = "reconnect_interval";
        
        internal const string TIMEOUT = "timeout";
        
        internal const string ENCRYPT = "use_encryption";
        
        internal const string RESP_TIME = "message_response_time";
    }
}
