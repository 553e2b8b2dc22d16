/*
 * Lists absolute controller file paths. All but one sit directly in /mnt/flash/TaskConfig, one
 * file per configuration area: identity and access databases, groups, card formats, readers,
 * schedules and holidays, doors, elevator, I/O linking, RS-485 and interfaces, heartbeat and
 * watchdog, event logging and messages, communication hosts, PTP and saved outputs. Their last
 * segments mostly match the base names in CardConsts, such as IdentDB, AccessDB, Formats and
 * CardSets.
 */
namespace Lorroto.VertXUtils
{
    class ControllerPathConsts
    {
        /// <summary>
        /// Both IdentDB and AccessDB have a counterpart path with a New prefix in the same
        /// directory.
        /// </summary>
        internal const string IDENT_DB_PATH = "/mnt/flash/TaskConfig/IdentDB";
        internal const string ACCESS_DB_PATH = "/mnt/flash/TaskConfig/AccessDB";
        internal const string NEW_IDENT_DB_PATH = "/mnt/flash/TaskConfig/NewIdentDB";
        internal const string NEW_ACCESS_DB_PATH = "/mnt/flash/TaskConfig/NewAccessDB";
        internal const string ACCESS_GROUP_PATH = "/mnt/flash/TaskConfig/AccessGroups";
        internal const string FORMATS_PATH = "/mnt/flash/TaskConfig/Formats";
        internal const string CARD_SET_PATH = "/mnt/flash/TaskConfig/CardSets";
        internal const string READERS_PATH = "/mnt/flash/TaskConfig/Readers";
        /// <summary>
        /// PinReaders is a separate file from Readers in the same directory.
        /// </summary>
        internal const string PIN_READERS_PATH = "/mnt/flash/TaskConfig/PinReaders";
        internal const string KEY_PAD_FILE_PATH = "/mnt/flash/TaskConfig/KeyPadFile";
        internal const string SCHEDULES_PATH = "/mnt/flash/TaskConfig/Schedules";
        internal const string HOLIDAYS_PATH = "/mnt/flash/TaskConfig/Holidays";
        internal const string DOOR_GROUPS_PATH = "/mnt/flash/TaskConfig/DoorGroups";
        internal const string ELEVATOR_PATH = "/mnt/flash/TaskConfig/Elevator";
        internal const string IO_LINKER_RULES_PATH = "/mnt/flash/TaskConfig/IOLinkerRules";
        internal const string OUTPUT_GROUPS_PATH = "/mnt/flash/TaskConfig/OutputGroups";
        internal const string RS_485_PARAMS_PATH = "/mnt/flash/TaskConfig/rs485Params";
        internal const string INTERFACE_TYPES_PATH = "/mnt/flash/TaskConfig/InterfaceTypes";
        internal const string INTERFACE_BOARDS_PATH = "/mnt/flash/TaskConfig/InterfaceBoards";
        internal const string HEARTBEAT_PATH = "/mnt/flash/TaskConfig/Heartbeat";
        internal const string HERE_I_AM_PATH = "/mnt/flash/TaskConfig/HereIAm";
        internal const string WATCHDOG_PATH = "/mnt/flash/TaskConfig/Watchdog";
        internal const string EVENT_LOG_PATH = "/mnt/flash/TaskConfig/EventLog";
        internal const string MSG_PRIORITY_PATH = "/mnt/flash/TaskConfig/MsgPriority";
        internal const string DOOR_PRIORITY_PATH = "/mnt/flash/TaskConfig/DoorPriority";
        internal const string EVENT_MSG_PATH = "/mnt/flash/TaskConfig/EventMsg";
        internal const string COMM_CFG_PATH = "/mnt/flash/TaskConfig/CommCfg";
        internal const string COMM_HOST_PATH = "/mnt/flash/TaskConfig/CommHosts";
        internal const string PTP_GATEWAYS_PATH = "/mnt/flash/TaskConfig/PTPGateways";
        internal const string PTP_ADJACENT_READERS_PATH = "/mnt/flash/TaskConfig/PTPAdjacentReaders";
        internal const string SAVED_OUTPUTS_PATH = "/mnt/flash/TaskConfig/SavedOutputs";
        /// <summary>
        /// This is the only path outside TaskConfig; it names the eth0 network configuration under
        /// /etc/conf.d.
        /// </summary>
        internal const string NETWORK_CFG_PATH = "/etc/conf.d/net.eth0";
    }
}
