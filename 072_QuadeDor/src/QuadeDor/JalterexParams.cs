/*
 * Parameter key strings, written in lower case unlike the upper-case values in the sibling
 * constant classes.
 */
namespace QuadeDor
{
	static class JalterexParams
	{
		internal const string INITIAL_STATE = "initial_state";

		internal const string SERVER_MODE = "server_mode";

		/// <summary>
		/// TCP and UDP each get separate IP and port keys, so each transport's address and port are
		/// named independently.
		/// </summary>
		internal const string SERVER_TCP_IP = "server_tcp_ip";

		internal const string SERVER_TCP_PORT = "server_tcp_port";

		internal const string SERVER_UDP_IP = "server_udp_ip";

		internal const string SERVER_UDP_PORT = "server_udp_port";

		internal const string IMEI = "imei";

		internal const string CODEC = "codec";

		internal const string TIMEOUT = "timeout";

		/// <summary>
		/// Rule keys pair an identifier with its data.
		/// </summary>
		internal const string RULE_ID = "rule_id";

		internal const string RULE_DATA = "rule_data";
	}
}
