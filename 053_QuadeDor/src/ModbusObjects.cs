/*
 * Node type names and rule table names. Program.createDelegate picks a node class by matching a
 * message's SourceType against DEVICE through RULE. The rule option classes pass the three table
 * names to Utils lookups.
 */
namespace QuadeDor
{
    internal class ModbusObjects
    {
        internal const string ROOT = "MODBUS_WRAPPER";
        internal const string DEVICE = "MODBUS_WRAPPER_DEVICE";
        internal const string DESCRETE = "MODBUS_WRAPPER_DESCRETE";
        internal const string COIL = "MODBUS_WRAPPER_COIL";
        internal const string INPUT = "MODBUS_WRAPPER_INPUT";
        internal const string HOLDING = "MODBUS_WRAPPER_HOLDING";
        internal const string RULE = "MODBUS_WRAPPER_RULE";

        internal const string RULE_DSTATES_TABLE = "DSTATES";
        internal const string RULE_MSTATES_TABLE = "MSTATES";
        internal const string RULE_IND_TABLE = "IND";
    }
}
