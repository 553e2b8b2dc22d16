/*
 * Holds string constants for device kinds: a root name, DA and AE server and item names, one DA
 * rule name, and three table names tied to rules.
 */
namespace QuadeDor
{
    internal static class OpcDevices
    {
        internal const string ROOT = "OPC_WRAPPER";

        internal const string DA_SERVER = "OPC_DA_SERVER";
        internal const string DA_ITEM = "OPC_DA_ITEM";
        internal const string DA_RULE = "OPC_DA_RULE";

        internal const string AE_SERVER = "OPC_AE_SERVER";
        internal const string AE_ITEM = "OPC_AE_ITEM";

        internal const string RULE_STATE_TABLE = "STATES";
        internal const string RULE_VALUE_TABLE = "VALUES";
        internal const string RULE_IND_TABLE = "IND";
    }
}
