/*
 * Reaction names as string constants. They cover init checks, fingerprint transfer, search, clock
 * get and set, config read and write, SPR write, event reading, and the commands OPEN, CLOSE,
 * CANCEL_ALARM and the passage and first-card modes.
 */
namespace zk.run.Notices
{
    internal static class Reacts
    {
        internal const string INITS_PASSED = "INITS_PASSED";
        internal const string PERSON_FPS = "PERSON_FP";
        internal const string PERSON_FPS_SENT = "PERSON_FPS_SENT";
        internal const string SEARCH = "SEARCH";
        internal const string GET_TIME = "GET_TIME";
        internal const string SET_TIME = "SET_TIME";
        internal const string READ_CFG = "READ_CFG";
        internal const string WRITE_CFG = "WRITE_CFG";
        internal const string WRITE_SPR = "WRITE_SPR";
        internal const string READ_EVENTS = "READ_EVENTS";
        internal const string CANCEL_ALARM = "CANCEL_ALARM";
        internal const string OPEN = "OPEN";
        internal const string CLOSE = "CLOSE";
        internal const string ENABLE_PASSAGE_MODE = "ENABLE_PASSAGE_MODE";
        internal const string DISABLE_PASSAGE_MODE = "DISABLE_PASSAGE_MODE";
        internal const string RESET_FIRSTCARD_OPEN = "RESET_FIRSTCARD_OPEN";
        internal const string NORMAL_OPEN_MODE = "NORMAL_OPEN_MODE";
    }
}
