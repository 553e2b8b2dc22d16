/*
 * Type names carried in messages; Program's createDelegate switches on DEVICE, CHANNEL, RULE and
 * USER, all of which extend the ROOT value.
 */
namespace QuadeDor
{
    /*
     * Multitype object names
     * which are being transferred through message objects
     */
    class SnmpObjects
    {
        internal const string ROOT = "SNMP_WRAPPER";
        internal const string DEVICE = "SNMP_WRAPPER_DEVICE";
        internal const string CHANNEL = "SNMP_WRAPPER_CHANNEL";
        internal const string RULE = "SNMP_WRAPPER_RULE";

        internal const string USER = "SNMP_WRAPPER_USER";

        /// <summary>
        /// Rule table names are short, without the root prefix.
        /// </summary>
        internal const string RULE_DSTATES_TABLE = "DSTATES";
        internal const string RULE_SSTATES_TABLE = "SSTATES";
        internal const string RULE_IND_TABLE = "IND";
    }
}
