/*
 * Fixed string names used across the module: event names, object type names, configuration
 * parameter keys, reaction names and state names. Each group is a static class of constants, so
 * the values are compiled in wherever they are used.
 */
namespace Ralnotix
{
    internal static class IntellectEvent
    {
        internal const string
        OPERATION_DONE = "OPERATION_DONE",
        OPERATION_EXECUTING = "OPERATION_EXECUTING",
        OPERATION_FAILED = "OPERATION_FAILED",
        CONFIRM_INIT = "CONFIRM_INIT",
        SYSTEM_MESSAGE = "SYSTEM_MESSAGE",
        CONNECTED = "CONNECTED",
        DISCONNECTED = "DISCONNECTED";
    }

    internal static class IntellectObject
    {
        /// <summary>
        /// Object type names; the PROSYS, zone and partition types all begin with the root name.
        /// </summary>
        internal const string ROOT = "RALNOTIX";
        internal const string PROSYS = "RALNOTIX_PROSYSPLUS";
        internal const string PROSYS_ZONE = "RALNOTIX_PROSYSPLUS_ZONE";
        internal const string PROSYS_PARTITION = "RALNOTIX_PROSYSPLUS_PARTITION";

    }

    internal static class IntellectParam
    {
        /// <summary>
        /// Parameter keys are the only lowercase values among these constants.
        /// </summary>
        internal const string
        IP = "ip",
        PORT = "port",
        ACCESS_CODE = "access_code",
        MASKING = "masking";

    }

    internal static class IntellectReact
    {
        /// <summary>
        /// ARM, STAY and DISARM each have a variant with a trailing P.
        /// </summary>
        internal const string
        CONFIRM_INIT = "CONFIRM_INIT",
        READ_CONFIG = "READ_CONFIG",
        ARM = "ARM",
        ARMP = "ARMP",
        STAY = "STAY",
        STAYP = "STAYP",
        DISARM = "DISARM",
        DISARMP = "DISARMP",
        GARM1 = "GARM1",
        GARM2 = "GARM2",
        GARM3 = "GARM3",
        GARM4 = "GARM4",
        ZBYPAS = "ZBYPAS";

    }

    internal static class IntellectState
    {
        internal const string
        NORMAL = "NORMAL",
        DISCONNECTED = "DISCONNECTED",
        DISARMED = "DISARMED",
        UNKNOWN = "UNKNOWN",
        NOT_EXIST = "NOT_EXIST",
        NOT_READY = "NOT_READY",
        ALARM = "ALARM",
        MASKING = "MASKING";
    }
}
