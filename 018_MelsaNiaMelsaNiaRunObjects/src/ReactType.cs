// Actions of the events the driver sends back to the core about a react (declared nowhere in the
// part): written from their callers (command results, debug rows, info messages).
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class ReactType
    {
        internal const string CMD_DONE = "CMD_DONE";
        internal const string CMD_FAIL = "CMD_FAIL";
        internal const string INFO = "INFO";
        internal const string JS_DEBUG_ROW = "JS_DEBUG_ROW";
    }
}
