/*
 * Parameter keys and format patterns as plain string constants. The keys are lowercase words
 * joined by underscores, grouped loosely into general and request settings, analog and rule
 * settings, and user settings, with two trailing keys for MIB data.
 */
namespace QuadeDor
{
    class SnmpParams
    {
        internal const string INITIAL_STATE = "initial_state";

        /// <summary>
        /// DateTime format patterns: day-month-year with a four-digit year, then 24-hour time with
        /// seconds.
        /// </summary>
        internal const string DATE_STR_FORMAT = "dd-MM-yyyy";
        internal const string TIME_STR_FORMAT = "HH:mm:ss";
        /// <summary>
        /// Two-digit year pattern, kept apart from the four-digit year in DATE_STR_FORMAT.
        /// </summary>
        internal const string YEAR_STR_FORMAT = "yy"; //for internal device purposes

        internal const string LOCAL_IP = "local_ip";
        internal const string TRAP_PORT = "trap_port";
        internal const string CHANNELS_AUTO = "channels_auto";
        internal const string IP_ADDR = "ip_addr";
        internal const string PORT = "port";
        internal const string COMMUNITY = "community";
        internal const string CHANNEL_OID = "channel_oid";
        internal const string CHANNEL_TYPE = "channel_type";
        internal const string RULE_ID = "rule_id";
        internal const string REQUEST_INTERVAL = "request_interval";
        internal const string REQUEST_ENABLED = "request_enabled";
        internal const string REQUEST_VERSION = "request_version";
        internal const string REQUEST_USER_ID = "request_user_id";
        internal const string ENTERPRISE_OID = "enterprise_oid";
        internal const string FINDING_ALGORITHM = "finding_algorithm";

        //analog params
        internal const string ANALOG_PARAMS = "analog_params";
        /// <summary>
        /// These three skip keys share the skip_ prefix and are listed under the analog params key.
        /// </summary>
        internal const string SKIP_AP = "skip_ap";
        internal const string SKIP_VC = "skip_vc";
        internal const string SKIP_CE = "skip_ce";

        /// <summary>
        /// Rule keys are short lowercase names; the scaled bounds reuse the min and max words with
        /// an scl_ prefix.
        /// </summary>
        internal const string RULE_NUM = "num";

        internal const string RULE_MIN = "min";
        internal const string RULE_MAX = "max";
        internal const string RULE_USE = "use";
        internal const string RULE_MODE = "use_mode";
        internal const string RULE_VAL = "val";
        internal const string RULE_TXT = "txt";
        internal const string RULE_SCL_MIN = "scl_min";
        internal const string RULE_SCL_MAX = "scl_max";
        internal const string RULE_CLR_R = "clr_r";
        internal const string RULE_CLR_G = "clr_g";
        internal const string RULE_CLR_B = "clr_b";

        //USER params
        internal const string ENGINE_ID = "engine_id";
        /// <summary>
        /// These constants are key names only; no passwords or identifiers are stored here.
        /// </summary>
        internal const string USER_NAME = "user_name";
        internal const string AUTH_MODEL = "auth_model";
        internal const string AUTH_PASS = "auth_pass";
        internal const string PRIV_PROTO = "priv_proto";
        internal const string PRIV_PASS = "priv_pass";

        internal const string MIB = "mib";
        internal const string ENCODED = "encoded";
    }
}
