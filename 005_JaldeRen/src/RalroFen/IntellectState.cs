/*
 * Holds state names as string constants, each value spelled exactly like its field name, so other
 * code can compare or emit state text without repeating the literals.
 */
namespace RalroFen {
    internal static class IntellectState {
        /// <summary>
        /// Const values are copied into the calling code at compile time, so renaming one means
        /// rebuilding every user.
        /// </summary>
        internal const string DEFAULT = "DEFAULT";
        internal const string LINE_OK = "LINE_OK";
        internal const string LINE_DOWN = "LINE_DOWN";
        internal const string SABOTAGE = "SABOTAGE";
        internal const string POWER_ALERT = "POWER_ALERT";
        internal const string POWER_DC_ALERT = "POWER_DC_ALERT";
        internal const string POWER_BAT_ALERT = "POWER_BAT_ALERT";
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string CMOS_BAT_LOW = "CMOS_BAT_LOW";
        internal const string NORMAL = "NORMAL";
        internal const string BLOCKED = "BLOCKED";
        internal const string CLOSED = "CLOSED";
        internal const string OPEN = "OPEN";
        internal const string UNAUTHORIZED_OPEN = "UNAUTHORIZED_OPEN";
        internal const string OPEN_TOO_LONG = "OPEN_TOO_LONG";
    }
}
