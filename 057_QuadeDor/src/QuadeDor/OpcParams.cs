/*
 * Holds lowercase parameter key strings grouped by blank lines: server name and URL, item keys,
 * rule keys, connect and monitoring keys, initial state, domain, login and password keys, then
 * num/min/max/use, txt/val, scl_min/scl_max and clr_r/clr_g/clr_b.
 */
namespace QuadeDor
{
    internal static class OpcParams
    {
        internal const string SRV_NAME = "server_name";
        internal const string SRV_URL = "server_url";

        internal const string ITEM_NAME = "item_name";
        internal const string ITEM_NODE = "item_node";
        internal const string ITEM_QUAL_NAME = "item_qual_name";
        internal const string ITEM_TYPE = "item_type";

        /// <summary>
        /// VALUE ("value") here and VAL ("val") further down are two distinct keys, so the one in
        /// use must match exactly.
        /// </summary>
        internal const string RULE_ID = "rule_id";
        internal const string DIGITAL = "digital";
        internal const string VALUE = "value";

        internal const string OPC_CONNECT = "opc_connect";
        internal const string MONITORING = "monitoring";

        internal const string INITIAL_STATE = "initial_state";

        internal const string OPC_DOMAIN = "opc_domain";
        internal const string OPC_LOGIN = "opc_login";
        internal const string OPC_PASS = "opc_pass";

        internal const string NUM = "num";
        internal const string MIN = "min";
        internal const string MAX = "max";
        internal const string USE = "use";

        internal const string TXT = "txt";
        internal const string VAL = "val";

        /// <summary>
        /// These differ from MIN and MAX only by the scl_ prefix, so the two pairs name separate
        /// keys.
        /// </summary>
        internal const string SCL_MIN = "scl_min";
        internal const string SCL_MAX = "scl_max";

        internal const string CLR_R = "clr_r";
        internal const string CLR_G = "clr_g";
        internal const string CLR_B = "clr_b";
    }
}
