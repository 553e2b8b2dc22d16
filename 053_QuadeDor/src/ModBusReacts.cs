/*
 * Action names of incoming messages. RegisterBase.onMessage handles START_DEBUG_VALUE and
 * STOP_DEBUG_VALUE to switch debug-value reporting on and off.
 */
namespace QuadeDor
{
    internal class ModBusReacts
    {
        internal const string READ_CONFIG = "READ_CONFIG";
        internal const string READ_VALUE = "READ_VALUE";
        internal const string INITS_PASSED = "INITS_PASSED";
        internal const string WRITE_VALUE = "WRITE_VALUE";
        internal const string CHANGE_VALUE = "CHANGE_VALUE";
        internal const string SET_VALUE = "SET_VALUE";
        internal const string RESET_VALUE = "RESET_VALUE";
        internal const string START_DEBUG_VALUE = "START_DEBUG_VALUE";
        internal const string STOP_DEBUG_VALUE = "STOP_DEBUG_VALUE";
    }
}
