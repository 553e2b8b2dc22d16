/*
 * Names five event kinds as strings identical to their identifiers, keeping internal errors apart
 * from ordinary errors.
 */
namespace WinPak.WinPakRun.Objects {
    internal static class WinPakEvents {
        internal const string BAD_EVENT_RECEIVED = "BAD_EVENT_RECEIVED";
        internal const string NOTIFICATION = "NOTIFICATION";
        internal const string ERROR = "ERROR";
        internal const string INTERNAL_ERROR = "INTERNAL_ERROR";
        internal const string INFO = "INFO";
    }
}
