/*
 * Reader reaction names, each value equal to its constant name. They cover opening and closing,
 * locking, allowing or prohibiting access, alarm clearing, key conversion in both directions,
 * firmware update and cancel, restart, NFC key writing and LED or beeper control.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class ReaderReacts
    {
        /// <summary>
        /// OPEN_FOR_TIME and OPEN are distinct names, so matching on the prefix OPEN alone would
        /// catch both.
        /// </summary>
        internal const string OPEN_FOR_TIME = "OPEN_FOR_TIME";
        internal const string OPEN = "OPEN";
        internal const string CLOSE = "CLOSE";
        internal const string UPDATE_READER_FIRMWARE = "UPDATE_READER_FIRMWARE";
        internal const string LOCK = "LOCK";
        internal const string UNLOCK = "UNLOCK";
        internal const string ALLOW_ACCESS = "ALLOW_ACCESS";
        internal const string PROHIBIT_ACCESS = "PROHIBIT_ACCESS";
        internal const string DELAY_ACCESS_REQUEST = "DELAY_ACCESS_REQUEST";
        internal const string EMULATE_PASS = "EMULATE_PASS";
        internal const string CLEAR_ALARMS = "CLEAR_ALARMS";
        internal const string UPDATE_PARAMS = "UPDATE_PARAMS";
        /// <summary>
        /// CONVERT_KEYS_A2B and CONVERT_KEYS_B2A name opposite directions and must not be swapped.
        /// </summary>
        internal const string CONVERT_KEYS_A2B = "CONVERT_KEYS_A2B";
        internal const string CONVERT_KEYS_B2A = "CONVERT_KEYS_B2A";
        internal const string RESTART_READER = "RESTART_READER";
        internal const string WRITE_NFC_KEY = "WRITE_NFC_KEY";

        /// <summary>
        /// Cancels the update of one reader; MelsaNiaReacts.READERS_UPDATE_CANCEL acts on all
        /// readers.
        /// </summary>
        internal const string READER_UPDATE_CANCEL = "READER_UPDATE_CANCEL";
        internal const string SET_LED_BEEP = "SET_LED_BEEP";
    }
}
