/*
 * Every class here is static and holds const strings, and each value is the exact key that code
 * and messages exchange: parameter names in controller, IO16 and input settings, action names for
 * events and reacts, and column names of three configuration tables. The constant names can change
 * freely, but a changed value stops matching its key. The four interfaces are contracts only, with
 * no code: one for looking up related objects, one for an Increase call keyed by reader and user,
 * one for a version's communication cycle, and one for sending events and messages. The using
 * static directive brings the ControllerParams members into scope without qualification.
 */
using DRAREREX.Misc;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using static MelsaNia.MelsaNiaRun.Objects.ControllerParams;

namespace MelsaNia.MelsaNiaRun.Objects
{
    /// <summary>
    /// Both methods follow the try style: the bool says whether a value came back through the out
    /// parameter, so callers check it before using number or childParams.
    /// </summary>
    internal interface IControllersDataQuery
    {
        bool tryGetControllerNumberByIntellectId(string id, out int number);
        /// <summary>
        /// The child's settings come back as a Msg, the same message type that carries settings
        /// throughout this code, and they are looked up by object type together with id.
        /// </summary>
        bool tryGetChildParams(string type, string id, out Msg childParams);
    }

    /// <summary>
    /// Action names for general information and error events; each value equals its constant name.
    /// </summary>
    internal static class CommonMelsaNiaEvents
    {
        internal const string INFO = "INFO";
        internal const string ERROR = "ERROR";
    }

    /// <summary>
    /// Action names for input state events; as in every action-name holder here, each value is the
    /// upper-case word of its constant name.
    /// </summary>
    internal static class InputEvents
    {
        internal const string ON = "ON";
        internal const string OFF = "OFF";
        internal const string NORMAL = "NORMAL";
        internal const string ALARM = "ALARM";
        internal const string FAILURE = "FAILURE";
    }

    /// <summary>
    /// Most values begin with one underscore, but DONT_SKIP_REACT_IF_LINK_LOST and FAKE_HW_RESET
    /// begin with two. Some values, such as _devName, _rdrsBitsConf1 and _pinLenght, use camel
    /// case, while others use snake case. A lookup matches only the exact value, so copy each value
    /// letter for letter.
    /// </summary>
    internal static class ControllerParams
    {
        internal const string IP = "_ip";
        internal const string IP_PORT = "_ip_port";
        internal const string DB_PORT = "_db_port";
        internal const string CURR_LOG_NUM = "_curr_log_num";
        internal const string TCP_TIMEOUT = "_tcp_timeout";
        internal const string TCP_RESP_TIMEOUT = "_tcp_resp_timeout";
        internal const string TCP_PACKET_TIMEOUT = "_tcp_packet_timeout";
        internal const string DB_CONN_TIMEOUT = "_db_conn_timeout";
        internal const string DB_COMMAND_TIMEOUT = "_db_command_timeout";
        internal const string DELAY = "_delay";
        internal const string GENERATE_UPDATE_PERSON_EVENT = "_generate_update_person_event";
        internal const string USE_FIREWALL = "_use_firewall";
        internal const string UNPROTECT_TIME = "_unprotect_time";
        internal const string ALLOWED_IPS = "_allowed_ips";
        /// <summary>
        /// The value ends in _ip, singular, although the constant name is plural; the value is the
        /// key that gets matched.
        /// </summary>
        internal const string ADDITIONAL_IPS = "_additional_ip";
        internal const string DEV_NAME = "_devName";
        internal const string DEV_SN = "_devSN";
        internal const string DEV_FW_VERSION = "_devFwVersion";
        internal const string DEV_FW_COMP_DATE = "_devFwCompDate";
        internal const string DEV_APP_VERSION = "_devAppVersion";
        internal const string DEV_APP_COMP_DATE = "_devAppComDate";
        internal const string DEV_LAST_UPDATE_ID = "_devLastUpdateId";
        internal const string DEV_LAST_UPDATE_DATE = "_devLastUpdateDate";
        internal const string MAC = "_mac";
        /// <summary>
        /// The RDRS_ keys form five numbered groups, Conf1 to Conf5. Each group has the same five
        /// keys: a bits key, plus a start-bit and a length-bit key for the num part, and the same
        /// pair for the prx part.
        /// </summary>
        internal const string RDRS_BITS_CONF1 = "_rdrsBitsConf1";
        internal const string RDRS_NUM_START_BIT_CONF1 = "_rdrsNumStartBitConf1";
        internal const string RDRS_NUM_LEN_BIT_CONF1 = "_rdrsNumLenBitConf1";
        internal const string RDRS_PRX_START_BIT_CONF1 = "_rdrsPrxStartBitConf1";
        internal const string RDRS_PRX_LEN_BIT_CONF1 = "_rdrsPrxLenBitConf1";
        internal const string RDRS_BITS_CONF2 = "_rdrsBitsConf2";
        internal const string RDRS_NUM_START_BIT_CONF2 = "_rdrsNumStartBitConf2";
        internal const string RDRS_NUM_LEN_BIT_CONF2 = "_rdrsNumLenBitConf2";
        internal const string RDRS_PRX_START_BIT_CONF2 = "_rdrsPrxStartBitConf2";
        internal const string RDRS_PRX_LEN_BIT_CONF2 = "_rdrsPrxLenBitConf2";
        internal const string RDRS_BITS_CONF3 = "_rdrsBitsConf3";
        internal const string RDRS_NUM_START_BIT_CONF3 = "_rdrsNumStartBitConf3";
        internal const string RDRS_NUM_LEN_BIT_CONF3 = "_rdrsNumLenBitConf3";
        internal const string RDRS_PRX_START_BIT_CONF3 = "_rdrsPrxStartBitConf3";
        internal const string RDRS_PRX_LEN_BIT_CONF3 = "_rdrsPrxLenBitConf3";
        internal const string RDRS_BITS_CONF4 = "_rdrsBitsConf4";
        internal const string RDRS_NUM_START_BIT_CONF4 = "_rdrsNumStartBitConf4";
        internal const string RDRS_NUM_LEN_BIT_CONF4 = "_rdrsNumLenBitConf4";
        internal const string RDRS_PRX_START_BIT_CONF4 = "_rdrsPrxStartBitConf4";
        internal const string RDRS_PRX_LEN_BIT_CONF4 = "_rdrsPrxLenBitConf4";
        internal const string RDRS_BITS_CONF5 = "_rdrsBitsConf5";
        internal const string RDRS_NUM_START_BIT_CONF5 = "_rdrsNumStartBitConf5";
        internal const string RDRS_NUM_LEN_BIT_CONF5 = "_rdrsNumLenBitConf5";
        internal const string RDRS_PRX_START_BIT_CONF5 = "_rdrsPrxStartBitConf5";
        internal const string RDRS_PRX_LEN_BIT_CONF5 = "_rdrsPrxLenBitConf5";
        internal const string DEV_ALARM_ON_NOSERVERCOMM_TIME = "_devAlarmOnNoServerCommTime";
        internal const string DEV_ALARM_ON_NOSERVERCOMM_REL = "_devAlarmOnNoServerCommRel";
        internal const string DEV_ALARM_ON_SPECIALINPUTRELAYNUM = "_devAlarmOnSpecialInputRelayNum";
        internal const string DEV_ALARM_ON_SPECIALINPUTRELAYTIME = "_devAlarmOnSpecialInputRelayTime";
        internal const string DEC_TIME = "_dec_time";
        internal const string DEC_COUNT = "_dec_count";
        /// <summary>
        /// DEV_MASK and DEV_GATEWAY hold _ip_mask and _ip_gate, so their values belong to the _ip
        /// family, not to the camel-case _dev keys.
        /// </summary>
        internal const string DEV_MASK = "_ip_mask";
        internal const string DEV_GATEWAY = "_ip_gate";
        /// <summary>
        /// This value is spelled _osdb_baudrate, with a b, unlike the _osdp values below it; only
        /// that exact spelling matches.
        /// </summary>
        internal const string OSDP_BAUDRATE = "_osdb_baudrate";
        internal const string OSDP_TIMEOUT = "_osdp_timeout";
        internal const string OSDP_KEY = "_osdp_key";
        internal const string USE_OSDP = "_use_osdp";
        /// <summary>
        /// This has the same value, _number, as IO16Params.NUMBER.
        /// </summary>
        internal const string NUMBER = "_number";
        internal const string KONE_GROUP = "_kone_group";
        internal const string SEND_MASKS = "_send_masks";
        internal const string USE_SSH = "_use_ssh";
        internal const string SSH_PRIVATE_KEY = "_ssh_private_key";
        internal const string SSH_PUBLIC_KEY = "_ssh_public_key";
        internal const string SSH_PUBLIC_KEY_ID = "_ssh_public_key_id";
        internal const string SSH_PORT_TCP = "_ssh_port_tcp";
        internal const string SSH_PORT_DB = "_ssh_port_db";
        internal const string SSH_PORT_WEB = "_ssh_port_web";
        /// <summary>
        /// The SSH, CMD1 and CMD2 groups each have a private key, a public key and a public key id
        /// entry. SSH also has three port entries, for tcp, db and web.
        /// </summary>
        internal const string CMD1_PRIVATE_KEY = "_cmd1_private_key";
        internal const string CMD1_PUBLIC_KEY = "_cmd1_public_key";
        internal const string CMD1_PUBLIC_KEY_ID = "_cmd1_public_key_id";
        internal const string CMD2_PRIVATE_KEY = "_cmd2_private_key";
        internal const string CMD2_PUBLIC_KEY = "_cmd2_public_key";
        internal const string CMD2_PUBLIC_KEY_ID = "_cmd2_public_key_id";
        internal const string READER_UPDATE_START_ADDRESS = "_reader_update_start_address";
        internal const string READER_UPDATE_END_ADDRESS = "_reader_update_end_address";
        internal const string READER_UPDATE_MAX_ATTEMPTS = "_reader_update_max_attempts";
        internal const string READER_UPDATE_BAUDRATE = "_reader_update_baudrate";
        internal const string READER_UPDATE_FRAME_LENGTH = "_reader_update_frame_length";
        /// <summary>
        /// The name and the value both spell it Lenght.
        /// </summary>
        internal const string PIN_LENGHT = "_pinLenght";
        internal const string PIN_DURESS = "_pinDuress";
        internal const string DEBUG_LEVEL = "_debug_level";
        internal const string DONT_SKIP_REACT_IF_LINK_LOST = "__dont_skip_react_if_link_lost";
        internal const string FAKE_HW_RESET = "__fake_hw_reset";
        internal const string DISABLE_USER_SYNC = "_disable_user_sync";
        internal const string DISABLE_LEVEL_SYNC = "_disable_level_sync";
        internal const string DISABLE_CONNECTION = "_disable_connection";
    }


    /// <summary>
    /// UPDATE_PARAMS here has the same value as InputReacts.UPDATE_PARAMS, so the action string
    /// alone cannot tell a controller react from an input react.
    /// </summary>
    internal static class ControllerReacts
    {
        /// <summary>
        /// Установка набора параметра функции
        /// _params - набор пар строк типа paramName=paramValue
        ///   <p>-arm_delay - задержка взятия на охрану по ф.32 (0-700=>0-7с)
        ///    -pin_dur - PIN-код принуждения по ф.16 (0-9999=>0000-9999). Если PIN-код принуждения больше PIN-код снятия или равно ему, управляющий будет снят с охраны каждый раз при попытке снятия.(только при заведённом шлейфе принуждения на одном из считывателей) 
        ///    -pin_rq - PIN-код режима (0-9999=>0000-9999). Если PIN-код больше 0 при взятии на охрану или снятии, будет проверятся его наличие с устройства (или клавиатуры)
        ///    - auto_arm - автоматическое взятие на охрану при уходе последнего человека, а также при использовании функции 31 и 32. Значение = 1- автовзятие на охрану разрешено.(только для 4 комбинированных считывателей 8020) 
        ///    - alarm_blk - автоматическая охрана при пропадании связи с сервером и дальнейшем обновлении источников по ф.28(без этой функции запрещен доступ по любой из карт управляемых считывателей). Значение = 1- режим разрешен.</p>
        /// </summary>
        internal const string UPDATE_PARAMS = "UPDATE_PARAMS";
    }

    interface IEvent8041Counter
    {
        bool Increase(string readerId, string userId);
    }

    /// <summary>
    /// NUMBER shares its value with ControllerParams.NUMBER. FW_VERSION uses camel case after its
    /// underscore, unlike the two keys above it.
    /// </summary>
    internal static class IO16Params
    {
        internal const string NUMBER = "_number";
        internal const string LEVELS_FOLDER = "_levels_folder";
        internal const string FW_VERSION = "_FwVersion";
    }

    /// <summary>
    /// Keys for IO16 inputs; as in IO16Params, each value begins with one underscore and uses snake
    /// case.
    /// </summary>
    internal static class IO16InputParams
    {
        internal const string READER_ID = "_reader_id";
        internal const string TIME_OUT = "_time_out";
        internal const string NUM_OUT = "_num_out";
        internal const string NUM_VIRTUAL_RDR = "_num_virtual_rdr";
        internal const string INPUT = "_input";
    }

    /// <summary>
    /// Cancelling has its own action string; it is not a flag on the update action.
    /// </summary>
    internal static class IO16Reacts
    {
        internal const string UPDATE_IO16_FIRMWARE = "UPDATE_IO16_FIRMWARE";
        internal const string CANCEL_UPDATE_IO16_FIRMWARE = "CANCEL_UPDATE_IO16_FIRMWARE";
    }

    /// <summary>
    /// ACTUAL_STATE is the only value in this class without a leading underscore.
    /// </summary>
    internal static class InputParams
    {
        internal const string MODE = "_mode";
        internal const string ICONS_SET = "_icons_set";
        internal const string HANDLE_BY_OPERATOR = "_handle_by_operator";
        internal const string GEN_EVENT = "_gen_event";
        internal const string INVERT_ICON = "_invert_icon";
        internal const string INVERT_EVENT = "_invert_event";
        internal const string PARAM0_NORMAL = "_param0_normal";
        internal const string PARAM0_ACTIVE = "_param0_active";
        internal const string BLOCKED = "_blocked";
        internal const string ACTION = "_action";
        internal const string ENTRY_DELAY = "_entry_delay";
        internal const string EXIT_DELAY = "_exit_delay";
        internal const string SENSITIVITY = "_sensitivity";
        internal const string ACTUAL_STATE = "actual_state";
    }

    /// <summary>
    /// BLOCK and UNBLOCK are separate actions, not one action with a parameter.
    /// </summary>
    internal static class InputReacts
    {
        internal const string HANDLE_ALARM = "HANDLE_ALARM";
        internal const string UPDATE_PARAMS = "UPDATE_PARAMS";
        internal const string BLOCK = "BLOCK";
        internal const string UNBLOCK = "UNBLOCK";
    }

    /// <summary>
    /// Column names of a table with an id, a parameter name and five value columns numbered 1 to 5.
    /// All three table classes here use the same column name, id.
    /// </summary>
    internal static class GcScriptsTable
    {
        internal const string ID = "id";
        internal const string PARAM_NAME = "paramName";
        internal const string PARAM_VALUE1 = "paramValue1";
        internal const string PARAM_VALUE2 = "paramValue2";
        internal const string PARAM_VALUE3 = "paramValue3";
        internal const string PARAM_VALUE4 = "paramValue4";
        internal const string PARAM_VALUE5 = "paramValue5";
    }

    /// <summary>
    /// Column names of a table that holds one paramValue for each paramName, plus a lastUpdate
    /// column.
    /// </summary>
    internal static class DevInfoConfigTable
    {
        internal const string ID = "id";
        internal const string PARAM_VALUE = "paramValue";
        internal const string PARAM_NAME = "paramName";
        internal const string LAST_UPDATE = "lastUpdate";
    }

    internal static class KdUpdateConfTable
    {
        internal const string ID = "id";
        internal const string KD_READERS = "kdReaders";
        internal const string SENSORS_NAS = "sensorsNas";
        internal const string EXT_OPT = "extOpt";
    }

    /// <summary>
    /// ChangeOnlineMode is a nullable bool, so besides true and false it can hold no value, and
    /// Connected is read-only. The other methods, except GetConnectionRelatedParameters, take no
    /// arguments and return nothing, so they can only act on state kept by the object that
    /// implements them.
    /// </summary>
    public interface IVersionSpecific
    {
        bool? ChangeOnlineMode { get; set; }
        bool Connected { get; }
        void ExecuteCommands();
        void ExecuteSprCommands();
        void ExecuteDelayedReacts();
        void ExecuteDistibutedCommands();
        void ReadDebugInfo();
        void ReadEventsAndUpdateStates();
        void StartCommunication();
        void StopCommunication();
        void SendStateToIntellect();
        void OnLinkStateChanged();
        List<string> GetConnectionRelatedParameters();
        void UpdateDateTimeIfNeeded();
    }

    /// <summary>
    /// The second SendEvent overload also takes a new action name and an optional addInfo. The
    /// three command methods take the command Msg, with addInfo defaulting to null, and only the
    /// fail variant adds a reason. The three message methods take a format string followed by
    /// params arguments.
    /// </summary>
    interface IEventSender
    {
        void SendEvent(Msg msg);
        void SendEvent(Msg msg, string newAction, string addInfo = null);
        void SendMessage(string action, string fmtString, params object[] parameters);
        void SendCmdStartEvent(Msg command, string addInfo = null);
        void SendCmdDoneEvent(Msg command, string addInfo = null);
        void SendCmdFailEvent(Msg command, string addInfo = null, string reason = null);
        void SendInfoMessage(string fmtString, params object[] parameters);
        void SendErrorMessage(string fmtString, params object[] parameters);
    }

    internal static class FtpCredentials
    {
        internal const string LOGIN = "upload";
        internal const string PASSWORD = "<FTP_PASSWORD>";
    }
}
