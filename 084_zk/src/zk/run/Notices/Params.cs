/*
 * Holds parameter names and table-name patterns as strings, so code elsewhere uses one spelling
 * for each key. ZKNumberedBase, for instance, reads a node's Number through NUMBER. Most members
 * are compile-time constants, and the two format strings are static read-only fields built from
 * them when the class is first used.
 */
namespace zk.run.Notices
{
    internal static class Params
    {
        internal const string DIRECTION = "direction";
        internal const string INTERNAL_DYNAMIC = "internal_dynamic";
        internal const string ZK_FINGERPRINTS = "zk_fingerprints";
        internal const string LOCAL_IP = "local_ip";
        internal const string PORT = "port";
        internal const string COM_PORT = "com_port";
        internal const string BAUDRATE = "baudrate";
        internal const string TIMEOUT = "timeout";
        internal const string START_ADDRESS = "start_address";
        internal const string STOP_ADDRESS = "stop_address";
        internal const string FIRMWARE_VERSION = "firmware_version";
        /// <summary>
        /// These match the ip and mac keys that DeviceSettings requires in a discovery reply.
        /// </summary>
        internal const string IP = "ip";
        internal const string MAC = "mac";
        internal const string SERIAL_NUMBER = "serial_number"; // так отображается на клиенте //sn
        internal const string DEV_TYPE = "dev_type";
        internal const string SPEC_DATA = "spec_data";
        internal const string ADDRESS = "address";
        internal const string PASSWORD = "password";
        internal const string ANTI_PASSBACK = "anti_passback"; // EC10
        internal const string BACKUP_TIME = "backup_time"; // EC10
        internal const string DOOR4_TO_DOOR2 = "door4_to_door2"; // EC10
        internal const string GATE_IP_ADDRESS = "gate_ip"; // EC10
        internal const string IN_BIO_TOW_WAY = "in_bio_tow_way"; // EC10
        internal const string INTERLOCK = "interlock"; // EC10
        internal const string NET_MASK = "net_mask"; // EC10
        internal const string WATCH_DOG = "watch_dog"; // EC10

        internal const string CLOSE_AND_LOCK = "close_and_lock";
        internal const string DETECTOR_TIME = "detector_time";
        internal const string DRIVER_TIME = "driver_time";
        internal const string FIRST_CARD_OPEN_DOOR = "first_card_open_door";
        internal const string FORCE_PASSWORD = "force_password";
        internal const string INTER_TIME = "inter_time";
        internal const string KEEP_OPEN_TIME_ZONE = "keep_open_time_zone";
        internal const string MULTI_CARD_OPEN_DOOR = "multi_card_open_door";
        internal const string SUPPER_PASSWORD = "supper_password";
        internal const string VALID_TIMEZONE = "valid_time_zone";
        internal const string VERIFY_TYPE = "verify_type";
        internal const string SENSOR_TYPE = "sensor_type";

        /// <summary>
        /// Key for a node's byte Number, read on init and on every parameter change.
        /// </summary>
        internal const string NUMBER = "number";

        internal const string TABLE_MULTICARDS_NAME = "MLT.multicard";
        internal const string TABLE_GROUPS_NAME = "GRP.group";

        /// <summary>
        /// The doubled braces survive interpolation as a single {0}, giving "MLT.multicard.{0}".
        /// string.Format with 3 then yields "MLT.multicard.3", and the groups format works the same
        /// way.
        /// </summary>
        internal static readonly string TABLE_MULTICARDS_NAME_FORMAT = $"{TABLE_MULTICARDS_NAME}.{{0}}";
        internal static readonly string TABLE_GROUPS_NAME_FORMAT = $"{TABLE_GROUPS_NAME}.{{0}}";
    }
}
