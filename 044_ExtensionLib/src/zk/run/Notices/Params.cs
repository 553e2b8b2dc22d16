/*
 * Parameter key strings for ZK notices, grouped by what they describe: common connection settings,
 * controller request ranges and search results, door settings, door event, auxiliary input and
 * output, and multicards. It also holds table names with derived per-item format strings.
 */
namespace zk.run.Notices
{
    static class Params
    {
        /// <summary>
        /// Each value is a literal lowercase key. Because these are const, their text is compiled
        /// into every caller, so a changed value changes the key that callers emit and look up.
        /// </summary>
        internal const string
        // Common
            DIRECTION = "direction",
            INTERNAL_DYNAMIC = "internal_dynamic",
            ZK_FINGERPRINTS = "zk_fingerprints",
            LOCAL_IP = "local_ip",
            PORT = "port",
            COM_PORT = "com_port",
            BAUDRATE = "baudrate",
            TIMEOUT = "timeout",

        // Request Controller
            START_ADDRESS = "start_address",
            STOP_ADDRESS = "stop_address",
        
        // Search controller
        // Controller
            FIRMWARE_VERSION = "firmware_version",
            IP = "ip",
            MAC = "mac",
            SERIAL_NUMBER = "serial_number",
            DEV_TYPE = "dev_type", // C5, inbio, C3 
            SPEC_DATA = "spec_data",


        // Door
            ADDRESS = "address",
            PASSWORD = "password",
            ANTI_PASSBACK = "anti_passback",
            BACKUP_TIME = "backup_time",
            DOOR4_TO_DOOR2 = "door4_to_door2",
            GATE_IP_ADDRESS = "gate_ip",
            IN_BIO_TOW_WAY = "in_bio_tow_way",
            INTERLOCK = "interlock",
            NET_MASK = "net_mask",
            WATCH_DOG = "watch_dog",



            // store in big object
            CLOSE_AND_LOCK = "close_and_lock",
            DETECTOR_TIME = "detector_time",
            DRIVER_TIME = "driver_time",
            FIRST_CARD_OPEN_DOOR = "first_card_open_door",
            FORCE_PASSWORD = "force_password",
            INTER_TIME = "inter_time",
            KEEP_OPEN_TIME_ZONE = "keep_open_time_zone",
            MULTI_CARD_OPEN_DOOR = "multi_card_open_door",
            SUPPER_PASSWORD = "supper_password"
        ;

        // Door_Event
        internal const string
            VALID_TIMEZONE = "valid_time_zone"
        ;

        // Door_AuxIn
        internal const string
            VERIFY_TYPE = "verify_type"
        ;

        // Door_AuxOut
        internal const string
            SENSOR_TYPE = "sensor_type"
        ;

        // Multicards
        internal const string
            NUMBER = "number"
        ;

        /// <summary>
        /// These are const so they can seed the format strings below. Each joins a short prefix and
        /// a name with a dot.
        /// </summary>
        internal const string
            TABLE_MULTICARDS_NAME = "MLT.multicard",
            TABLE_GROUPS_NAME = "GRP.group";

        /// <summary>
        /// These are static readonly because string.Format cannot run at compile time. The inner
        /// "{0}" is passed as an argument and copied literally, so "MLT.multicard" plus it gives
        /// "MLT.multicard.{0}". Formatting that result with 5 then yields "MLT.multicard.5".
        /// </summary>
        internal readonly static string
            TABLE_MULTICARDS_NAME_FORMAT = string.Format("{0}.{1}", TABLE_MULTICARDS_NAME, "{0}"),
            TABLE_GROUPS_NAME_FORMAT = string.Format("{0}.{1}", TABLE_GROUPS_NAME, "{0}");
    }
}
