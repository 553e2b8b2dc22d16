/*
 * State names; CUSTOM_STATE's value is STATE, not its constant name.
 */
namespace QuadeDor
{
    class SnmpStates
    {
        internal const string NORMAL = "NORMAL";
        internal const string UNUSED = "UNUSED";
        internal const string CUSTOM_STATE = "STATE";
    }
}
