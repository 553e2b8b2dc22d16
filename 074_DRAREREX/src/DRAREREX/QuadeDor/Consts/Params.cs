/*
 * Parameter key strings for names, versions, password, connection address and ports, identity,
 * log, timeouts, retries, delays, location and the modifier, config and lock fields. Apart from
 * AREAS, every value is lower case with underscores, and several values differ from their constant
 * names, so match stored settings by value.
 */
namespace DRAREREX.QuadeDor.Consts
{
	static class Params
	{
        internal const string AREAS = "AREAS";
        internal const string NAME = "name";
        internal const string DYNAMIC = "dynamic";
        internal const string DYNAMIC_SEND_USERS = "dynamic_send_users";
        internal const string VERSION = "version";
        internal const string PASSWORD = "password";
        internal const string CONNECTION = "connection";
        internal const string IP_ADDRESS = "ip_address";
        internal const string IP_PORT = "ip_port";
        internal const string COM_PORT = "com_port";
        internal const string IDENT = "ident";
        internal const string LOG = "log";
        internal const string TIMEOUT = "timeout";
        internal const string RETRY_COUNT = "retry_count";
        internal const string TYPE = "type";
        internal const string NUMBER = "number";
        internal const string TEXT = "text";
        internal const string EXIT_DELAY = "exit_delay";
        /// <summary>
        /// The value puts an underscore before the digit, entry_1_delay, unlike the constant name
        /// ENTRY1_DELAY.
        /// </summary>
        internal const string ENTRY1_DELAY = "entry_1_delay";
        internal const string ENTRY2_DELAY = "entry_2_delay";
        internal const string SECOND_ENTRY = "second_entry";
        internal const string LOCATION = "location";
        internal const string MODIFIERS = "texecom_modifiers";
        internal const string CONFIG = "texecom_config";
        internal const string TEXECOM_NAME = "texecom_name";
        internal const string LOCKS = "texecom_locks";
	}
}
