/*
 * Reaction names for the controller object, each value the same text as its constant name. The
 * list mixes restart variants, firmware and reader-update steps, account and state sync, SSH
 * commands and debugging switches.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class MelsaNiaReacts
    {
        internal const string SYNC = "SYNC";
        internal const string SEND_CFG = "SEND_CFG";
        internal const string SEND_ACCOUNTS = "SEND_ACCOUNTS";
        internal const string SEND_TIME = "SEND_TIME";
        internal const string RESTORE_FACTORY_SETTINGS = "RESTORE_FACTORY_SETTINGS";
        /// <summary>
        /// RESTART, RESTART_KDAPP, RESTART_FULL and RESTART_CONNECTION are four distinct names, and
        /// a match must use the exact one.
        /// </summary>
        internal const string RESTART = "RESTART";
        /// <summary>
        /// DEC_ON, DEC_OFF and DEC_IMPULSE share the DEC prefix and differ only by their suffix.
        /// </summary>
        internal const string DEC_ON = "DEC_ON";
        internal const string DEC_OFF = "DEC_OFF";
        internal const string DEC_IMPULSE = "DEC_IMPULSE";
        internal const string UPDATE_PERSONS = "UPDATE_PERSONS";
        internal const string GET_FIRMWARE_INFO = "GET_FIRMWARE_INFO";
        internal const string UPDATE_FIRMWARE_IN_ALL_READERS = "UPDATE_FIRMWARE_IN_ALL_READERS";
        /// <summary>
        /// The preparation and cancel names act on readers in the plural, like
        /// UPDATE_FIRMWARE_IN_ALL_READERS two lines above.
        /// </summary>
        internal const string READERS_UPDATE_PREPARATION = "READERS_UPDATE_PREPARATION";
        internal const string READERS_UPDATE_CANCEL = "READERS_UPDATE_CANCEL";
        internal const string RESTART_KDAPP = "RESTART_KDAPP";
        internal const string RESTART_FULL = "RESTART_FULL";
        internal const string CLEAR_ACCOUNTS = "CLEAR_ACCOUNTS";
        internal const string UPDATE_FIRMWARE = "UPDATE_FIRMWARE";
        internal const string CONFIRM_ALARM_RECEIPT = "CONFIRM_ALARM_RECEIPT";
        internal const string GENERATE_NEW_RSA_KEYS = "GENERATE_NEW_RSA_KEYS";
        internal const string RESTART_CONNECTION = "RESTART_CONNECTION";
        internal const string REBOOT_BY_SSH_CMD = "REBOOT_BY_SSH_CMD";
        internal const string WATCHDOG_TEST_BY_SSH_CMD = "WATCHDOG_TEST_BY_SSH_CMD";
        internal const string GET_READER_FIRMWARE_INFO = "GET_READER_FIRMWARE_INFO";
        internal const string SYNC_IDS = "SYNC_IDS";
        internal const string FORCE_UPDATE_STATES = "FORCE_UPDATE_STATES";
        /// <summary>
        /// START_DEBUGGING and STOP_DEBUGGING form an on/off pair.
        /// </summary>
        internal const string START_DEBUGGING = "START_DEBUGGING";
        internal const string STOP_DEBUGGING = "STOP_DEBUGGING";
        internal const string WRITE_SCRIPT = "WRITE_SCRIPT";
        /// <summary>
        /// GET_SSH_PORTS has a matching GET_SSH_PORTS_RESPONSE, the only name here that ends in
        /// RESPONSE.
        /// </summary>
        internal const string GET_SSH_PORTS = "GET_SSH_PORTS";
        internal const string GET_SSH_PORTS_RESPONSE = "GET_SSH_PORTS_RESPONSE";
    }
}
