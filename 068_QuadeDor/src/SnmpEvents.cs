/*
 * String names for event kinds, each value equal to its constant name: system and custom messages,
 * value changes, version one to three trap receipts, and MIB info.
 */
namespace QuadeDor
{
    class SnmpEvents
    {
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string CUSTOM_EVENT = "CUSTOM_EVENT";
        internal const string VALUE_CHANGED = "VALUE_CHANGED";
        internal const string TRAPV1_RECEIVED = "TRAPV1_RECEIVED";
        internal const string TRAPV2_RECEIVED = "TRAPV2_RECEIVED";
        internal const string TRAPV3_RECEIVED = "TRAPV3_RECEIVED";
        internal const string MIB_INFO = "MIB_INFO";
    }
}
