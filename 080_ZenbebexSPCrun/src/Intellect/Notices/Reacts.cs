/*
 * React action names that objects receive as commands, covering area setting, zone inhibit or
 * isolate, alarm acknowledgement and time setting.
 */
namespace Zenbebex.SPC.run.Intellect.Notices
{
    internal static class Reacts
    {
        internal const string INITS_PASSED = "INITS_PASSED";

        internal const string SET = "SET";
        internal const string RESET = "RESET";
        internal const string UNSET = "UNSET";
        internal const string PARTSET_A = "PARTSET_A";
        internal const string PARTSET_B = "PARTSET_B";
        internal const string FORCE_SET = "FORCE_SET";
        internal const string SET_DELAY = "SET_DELAY";

        /// <summary>
        /// Zone.onMessage maps these four actions to ZoneStateCommand values and sends them to the
        /// panel.
        /// </summary>
        internal const string INHIBIT = "INHIBIT";
        internal const string DEINHIBIT = "DEINHIBIT";
        internal const string ISOLATE = "ISOLATE";
        internal const string DEISOLATE = "DEISOLATE";

        /// <summary>
        /// Zone handles ACKNOWLEDGE for itself and passes ACKNOWLEDGE_ALL straight to its parent
        /// Panel.
        /// </summary>
        internal const string ACKNOWLEDGE_ALL = "ACKNOWLEDGE_ALL";
        internal const string ACKNOWLEDGE = "ACKNOWLEDGE";

        internal const string SET_TIME = "SET_TIME";
    }
}
