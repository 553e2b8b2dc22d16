/*
 * String constants for a device layer: device type names, reaction and event names, state names,
 * parameter keys, biometric session names, and key names under a few roots, plus a three-value
 * collect mode. Every member is a const, so each use compiles in the literal string and values can
 * be told apart only by string equality. Several values repeat across classes, such as ON and OFF
 * in HikReacts and HikStates, LINK_OK and LINK_LOST in HikEvents and HikStates, and guid in
 * HikParams and Consts, so a string alone does not show which class it came from. Changing a value
 * changes the key itself.
 */
namespace QuadeDor
{
    /// <summary>
    /// Device type names used as string keys. Each child type repeats its parent's name plus a
    /// suffix, e.g. X26 "VELDEDOR_26X" and X26_DOOR "VELDEDOR_26X_DOOR", so a new child name
    /// should keep that prefix.
    /// </summary>
    static class HikDevices
    {
        /// <summary>
        /// ROOT is also the start of each family root, such as X26 and TERMINAL, so it sits at the
        /// top of the same naming chain.
        /// </summary>
        internal const string ROOT = "VELDEDOR";
        /// <summary>
        /// CARD_GEN has no child names in this class, and neither do KVX and K1T607X.
        /// </summary>
        internal const string CARD_GEN = "VELDEDOR_CARD_GEN";
        /// <summary>
        /// The 26X family has the most child suffixes here, eight in all, and it is the only family
        /// with an ILOCK_GRP child.
        /// </summary>
        internal const string X26 = "VELDEDOR_26X";
        internal const string X26_INPUT = "VELDEDOR_26X_INPUT";
        internal const string X26_OUTPUT = "VELDEDOR_26X_OUTPUT";
        internal const string X26_DOOR = "VELDEDOR_26X_DOOR";
        internal const string X26_CASE = "VELDEDOR_26X_CASE";
        internal const string X26_READER = "VELDEDOR_26X_READER";
        internal const string X26_ILOCK_GRP = "VELDEDOR_26X_ILOCK_GRP";
        internal const string X26_CARD_GRP = "VELDEDOR_26X_CARD_GRP";
        internal const string X26_DOOR_MCFG = "VELDEDOR_26X_DOOR_MCFG";
        /// <summary>
        /// The 28X family has CASE, OUTPUT, DOOR and READER children but no INPUT, CARD_GRP or
        /// DOOR_MCFG child.
        /// </summary>
        internal const string X28 = "VELDEDOR_28X";
        internal const string X28_CASE = "VELDEDOR_28X_CASE";
        internal const string X28_OUTPUT = "VELDEDOR_28X_OUTPUT";
        internal const string X28_DOOR = "VELDEDOR_28X_DOOR";
        internal const string X28_READER = "VELDEDOR_28X_READER";
        internal const string KVX = "VELDEDOR_KVX";
        /// <summary>
        /// K1T605XF has an INPUT child but no CASE child.
        /// </summary>
        internal const string K1T605XF = "VELDEDOR_K1T605XF";
        internal const string K1T605XF_DOOR = "VELDEDOR_K1T605XF_DOOR";
        internal const string K1T605XF_READER = "VELDEDOR_K1T605XF_READER";
        internal const string K1T605XF_INPUT = "VELDEDOR_K1T605XF_INPUT";
        internal const string K1T605XF_OUTPUT = "VELDEDOR_K1T605XF_OUTPUT";
        internal const string K1T605XF_CARD_GRP = "VELDEDOR_K1T605XF_CARD_GRP";
        internal const string K1T605XF_DOOR_MCFG = "VELDEDOR_K1T605XF_DOOR_MCFG";
        /// <summary>
        /// K1T606X has neither an INPUT nor a CASE child.
        /// </summary>
        internal const string K1T606X = "VELDEDOR_K1T606X";
        internal const string K1T606X_DOOR = "VELDEDOR_K1T606X_DOOR";
        internal const string K1T606X_READER = "VELDEDOR_K1T606X_READER";
        internal const string K1T606X_OUTPUT = "VELDEDOR_K1T606X_OUTPUT";
        internal const string K1T606X_CARD_GRP = "VELDEDOR_K1T606X_CARD_GRP";
        internal const string K1T606X_DOOR_MCFG = "VELDEDOR_K1T606X_DOOR_MCFG";
        /// <summary>
        /// K1T671X has a CASE child but no INPUT child.
        /// </summary>
        internal const string K1T671X = "VELDEDOR_K1T671X";
        internal const string K1T671X_CASE = "VELDEDOR_K1T671X_CASE";
        internal const string K1T671X_DOOR = "VELDEDOR_K1T671X_DOOR";
        internal const string K1T671X_READER = "VELDEDOR_K1T671X_READER";
        internal const string K1T671X_OUTPUT = "VELDEDOR_K1T671X_OUTPUT";
        internal const string K1T671X_CARD_GRP = "VELDEDOR_K1T671X_CARD_GRP";
        internal const string K1T671X_DOOR_MCFG = "VELDEDOR_K1T671X_DOOR_MCFG";
        internal const string K1T607X = "VELDEDOR_K1T607X";
        /// <summary>
        /// The K1A801XF and K5603X families have only DOOR and READER children.
        /// </summary>
        internal const string K1A801XF = "VELDEDOR_K1A801XF";
        internal const string K1A801XF_DOOR = "VELDEDOR_K1A801XF_DOOR";
        internal const string K1A801XF_READER = "VELDEDOR_K1A801XF_READER";
        internal const string K5603X = "VELDEDOR_K5603X";
        internal const string K5603X_DOOR = "VELDEDOR_K5603X_DOOR";
        internal const string K5603X_READER = "VELDEDOR_K5603X_READER";
        /// <summary>
        /// TERMINAL has every child suffix that X26 has except ILOCK_GRP.
        /// </summary>
        internal const string TERMINAL = "VELDEDOR_TERMINAL";
        internal const string TERMINAL_DOOR = "VELDEDOR_TERMINAL_DOOR";
        internal const string TERMINAL_READER = "VELDEDOR_TERMINAL_READER";
        internal const string TERMINAL_INPUT = "VELDEDOR_TERMINAL_INPUT";
        internal const string TERMINAL_OUTPUT = "VELDEDOR_TERMINAL_OUTPUT";
        internal const string TERMINAL_CASE = "VELDEDOR_TERMINAL_CASE";
        internal const string TERMINAL_CARD_GRP = "VELDEDOR_TERMINAL_CARD_GRP";
        internal const string TERMINAL_DOOR_MCFG = "VELDEDOR_TERMINAL_DOOR_MCFG";
        /// <summary>
        /// Unlike the rest of the class, these two carry no "VELDEDOR" prefix.
        /// </summary>
        internal const string DOORS_TABLE = "DOORS";
        internal const string READER_APB_TABLE = "APB";
    };

    /// <summary>
    /// Reaction names, each value the same as its constant's name. ON and OFF hold the same strings
    /// as HikStates.ON and HikStates.OFF, so a string comparison cannot tell a reaction from a
    /// state.
    /// </summary>
    static class HikReacts
    {
        internal const string INITS_PASSED = "INITS_PASSED";
        internal const string WRITE_SPR = "WRITE_SPR";
        internal const string SET_TIME = "SET_TIME";
        internal const string GET_TIME = "GET_TIME";
        internal const string READ_CFG = "READ_CFG";
        internal const string WRITE_CFG = "WRITE_CFG";
        internal const string GET_SDK_VERSION = "GET_SDK_VERSION";
        internal const string UPDATE_INFO = "UPDATE_INFO";
        internal const string SADP_ROUTINE = "SADP_ROUTINE";
        internal const string SEARCH = "SEARCH";
        internal const string OPEN = "OPEN";
        internal const string REMAIN_OPEN = "REMAIN_OPEN";
        internal const string CLOSE = "CLOSE";
        internal const string REMAIN_CLOSE = "REMAIN_CLOSE";
        internal const string GUARD = "GUARD";
        internal const string UNGUARD = "UNGUARD";
        internal const string ON = "ON";
        internal const string OFF = "OFF";
        internal const string PERSON_BIO = "PERSON_BIO";
        internal const string PERSONS_BIO_SENT = "PERSONS_BIO_SENT";
    }

    /// <summary>
    /// Event names, each value the same as its constant's name. LINK_LOST and LINK_OK hold the same
    /// strings as the HikStates constants of those names, so one string can act as both an event
    /// and a state.
    /// </summary>
    static class HikEvents
    {
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string LINK_LOST = "LINK_LOST";
        internal const string LINK_OK = "LINK_OK";
        internal const string INFO = "INFO";
        internal const string CHECK_INITS = "CHECK_INITS";
        internal const string SDK_VERSION = "SDK_VERSION";
        internal const string TEMPERATURE_LOG = "TEMPERATURE_LOG";
        internal const string TEMPERATURE_ALARM = "TEMPERATURE_ALARM";
    }

    /// <summary>
    /// State names, each value the same as its name, grouped by blank lines into link, power, door
    /// and lock, reader, input and switch states.
    /// </summary>
    static class HikStates
    {
        internal const string LINK_OK = "LINK_OK";
        internal const string LINK_LOST = "LINK_LOST";

        internal const string LOW_BATTERY = "LOW_BATTERY";
        internal const string ALT_POWER = "ALT_POWER";
        internal const string BAT_POWER = "BAT_POWER";

        internal const string DOOR_OFFLINE = "DOOR_OFFLINE";
        internal const string DOOR_NORMAL = "DOOR_NORMAL";
        internal const string DOOR_P_CLOSED = "DOOR_P_CLOSED";
        internal const string DOOR_P_OPEN = "DOOR_P_OPEN";
        internal const string DOOR_P_SLEEP = "DOOR_P_SLEEP";
        /// <summary>
        /// The LOCK_ and MAGNET_ groups share the suffixes EXCEPT, BREAK and SHORT, so the two sets
        /// line up one to one.
        /// </summary>
        internal const string LOCK_EXCEPT = "LOCK_EXCEPT";
        internal const string LOCK_BREAK = "LOCK_BREAK";
        internal const string LOCK_SHORT = "LOCK_SHORT";
        internal const string MAGNET_EXCEPT = "MAGNET_EXCEPT";
        internal const string MAGNET_BREAK = "MAGNET_BREAK";
        internal const string MAGNET_SHORT = "MAGNET_SHORT";

        internal const string READER_OFFLINE = "READER_OFFLINE";
        internal const string READER_TAMPER = "READER_TAMPER";
        internal const string READER_MODE_CARD = "READER_MODE_CARD";
        internal const string READER_MODE_OTHER = "READER_MODE_OTHER";

        internal const string INPUT_ARMED = "INPUT_ARMED";
        internal const string INPUT_DISARMED = "INPUT_DISARMED";
        internal const string INPUT_ALARM = "INPUT_ALARM";

        internal const string ON = "ON";
        internal const string OFF = "OFF";
    }

    /// <summary>
    /// Lower-case parameter keys. Unlike the classes above, many values differ from their constant
    /// names, so callers must use the constant rather than build a key from the name.
    /// </summary>
    static class HikParams
    {
        internal const string INITIAL_STATE = "initial_state";
        internal const string IP = "ip";
        internal const string IP_PORT = "ip_port";
        internal const string LOGIN = "login";
        internal const string PASS = "pass";
        internal const string MAC = "mac";
        internal const string APB_ENABLED = "apb_enabled";
        internal const string APB_READER_ID = "apb_reader_id";
        internal const string CARD_MODE = "card_mode";
        internal const string INFO_TEXT = "info_text";
        internal const string INFO_SERIAL = "info_serial";
        internal const string ROUTINE_DATA = "routine_data";
        internal const string NUMBER = "number";
        internal const string DOOR_NAME = "door_name";
        internal const string MAGNETIC = "magnetic";
        internal const string EXIT_BUTTON = "exit_button";
        internal const string LOCK_TIME = "lock_time";
        internal const string LOCK_PASS = "lock_pass";
        internal const string DURESS_CODE = "duress_code";
        internal const string SUPER_PASS = "super_pass";
        internal const string DISMISS_CODE = "dismiss_code";
        internal const string ALARM_TIME = "alarm_time";
        internal const string ELDWDC = "eldwdc";
        internal const string ENABLE_F_CARD = "enable_f_card";
        /// <summary>
        /// The key is exactly reamin_open_time, the same spelling as the constant's name, and any
        /// data stored under this key must use that spelling to match.
        /// </summary>
        internal const string REAMIN_OPEN_TIME = "reamin_open_time";
        internal const string SWIPE_TIME = "swipe_time";
        internal const string LCARD_MODE = "lcard_mode";
        internal const string SDK_BUILD = "sdk_build";
        internal const string DESCRIPTION = "description";
        internal const string TYPE_NAME = "type_name";
        internal const string ERROR_POLARITY = "error_polarity";
        internal const string BUZZER_POLARITY = "buzzer_polarity";
        internal const string OK_POLARITY = "ok_polarity";
        internal const string SWIPE_INTERVAL = "swipe_interval";
        internal const string PASS_INTERVAL = "pass_interval";
        internal const string SWIPE_FAIL_TIMES = "swipe_fail_times";
        internal const string OFFLINE_TIME = "offline_time";
        internal const string ENABLE = "enable";
        internal const string FAIL_LIMIT = "fail_limit";
        internal const string TAMPER = "tamper";
        internal const string CONTROL_READER = "control_reader";
        internal const string READER_485 = "reader_485";
        internal const string ACS_PLAN = "acs_plan";
        internal const string FP_REC_LEVEL = "fp_rec_level";
        internal const string FC_REC_INTERVAL = "fc_rec_interval";
        internal const string HUMAN_DETECTION = "human_detection";
        internal const string FC_11_MSL = "fc_11_msl";
        internal const string FC_1N_MSL = "fc_1n_msl";
        internal const string LIVE_DET_LEVEL = "live_det_level";
        internal const string APP_MODE = "app_mode";
        internal const string RECOG_TIMEOUT = "recog_timeout";
        internal const string FACE_QUALITY = "face_quality";
        internal const string CARD_REVERSING = "card_reversing";
        internal const string FC_11_THRS = "fc_11_thrs";
        internal const string FC_1N_THRS = "fc_1n_thrs";
        internal const string DIR_INVERT = "dir_invert";
        internal const string ZONE_NAME = "zone_name";
        /// <summary>
        /// The value drops the zone_ part: it is detector_type, while ZONE_NAME and ZONE_TYPE keep
        /// it as zone_name and zone_type.
        /// </summary>
        internal const string ZONE_DETECTOR_TYPE = "detector_type";
        internal const string ZONE_TYPE = "zone_type";
        internal const string SENSIVITY = "sensivity";
        internal const string RELAY_NAME = "relay_name";
        internal const string OUTPUT_DELAY = "output_delay";
        internal const string GROUP_NAME = "group_name";
        internal const string DATE_RANGE = "date_range";
        internal const string SCHEDULE_ID = "schedule_id";
        internal const string OFFLINE_AUTH = "offline_auth";
        internal const string MULTICARD_CFG = "multicard_cfg";
        internal const string AUTH_TYPE = "auth_type";
        internal const string ACS_DYNAMIC = "acs_dynamic";
        /// <summary>
        /// Same string as Consts.GUID.
        /// </summary>
        internal const string GUID = "guid";
        /// <summary>
        /// These four keep the hik_ part of their names in their values.
        /// </summary>
        internal const string HIK_EXT = "hik_ext";
        internal const string HIK_USER_MSG = "hik_user_msg";
        internal const string HIK_FACE = "hik_face";
        internal const string HIK_FINGERS = "hik_fingers";
        /// <summary>
        /// Same string as Consts.TEMPLATE.
        /// </summary>
        internal const string TEMPLATE = "template";
        internal const string BITMAP = "bitmap";
        internal const string RESULT = "result";
        internal const string WIDTH = "width";
        internal const string HEIGHT = "height";
        /// <summary>
        /// No SESSION_ key carries session_ in its value. For example, SESSION_FACE_T1 is face_t1,
        /// and this one is just info.
        /// </summary>
        internal const string SESSION_INFO = "info";
        internal const string SESSION_FACE_T1 = "face_t1";
        internal const string SESSION_FACE_T2 = "face_t2";
        internal const string SESSION_FACE_Q1 = "face_q1";
        internal const string SESSION_FACE_Q2 = "face_q2";
        internal const string SESSION_FACE_PIC = "face_pic";
        internal const string SESSION_FINGER_T = "finger_t";
        internal const string SESSION_FINGER_Q = "finger_q";
        internal const string SESSION_FINGER_TL = "finger_tl";
        internal const string SESSION_CAPTURE_DATE_TIME = "capture_date_time";
        /// <summary>
        /// Same string as Consts.FINGER_NUMBER.
        /// </summary>
        internal const string SESSION_FINGER_NUMBER = "finger_number";
        /// <summary>
        /// The first five face keys are face_ followed by the matching Consts.CD_* value, e.g.
        /// face_ plus cd_core_type gives face_cd_core_type. The serial key is face_cd_hw_serial,
        /// not face_ plus Consts.CD_SERIAL (cd_serial).
        /// </summary>
        internal const string SESSION_FACE_CORE_TYPE = "face_cd_core_type";
        internal const string SESSION_FACE_CORE_ID = "face_cd_core_id";
        internal const string SESSION_FACE_CORE_NAME = "face_cd_core_name";
        internal const string SESSION_FACE_CORE_GUID = "face_cd_core_guid";
        internal const string SESSION_FACE_HW_TYPE = "face_cd_hw_type";
        internal const string SESSION_FACE_SERIAL = "face_cd_hw_serial";
        /// <summary>
        /// The EV_EXT_ values drop that part of the name: EV_EXT_TEMP_UNIT is temp_unit and
        /// EV_EXT_IS_ABNORMAL is is_abnormal.
        /// </summary>
        internal const string EV_EXT_TEMPERATURE = "temperature";
        internal const string EV_EXT_MASK = "mask";
        internal const string EV_EXT_IS_ABNORMAL = "is_abnormal";
        internal const string EV_EXT_ATT_STATUS = "attendance_status";
        internal const string EV_EXT_TEMP_UNIT = "temp_unit";
    }

    /// <summary>
    /// Session result and capture names in upper case, each value the same as its name, except
    /// REJECT_REASON.
    /// </summary>
    static class HikExtConsts
    {
        internal const string SESSION_ACCEPTED = "SESSION_ACCEPTED";
        internal const string SESSION_REJECTED = "SESSION_REJECTED";
        internal const string SESSION_FACE_DATA = "SESSION_FACE_DATA";
        internal const string SESSION_FINGER_DATA = "SESSION_FINGER_DATA";
        internal const string SESSION_MESSAGE = "SESSION_MESSAGE";
        internal const string SESSION_BIO_FAILED = "SESSION_BIO_FAILED";
        internal const string SESSION_FINGER_IMAGE = "SESSION_FINGER_IMAGE";
        /// <summary>
        /// The only lower-case value in this class, in the same style as the HikParams keys.
        /// </summary>
        internal const string REJECT_REASON = "reject_reason";
        internal const string START_CAPTURE_FACE = "START_CAPTURE_FACE";
        internal const string START_CAPTURE_FINGER = "START_CAPTURE_FINGER";
    }

    /// <summary>
    /// Names in mixed styles: PascalCase ones such as VeldedorExtRoot and AuthPassword, camelCase
    /// captureDateTime, and lower-case keys with underscores. Blank lines set each root name,
    /// VELDEDOR_EXT_ROOT, VELDEDOR_FACE_ROOT and VELDEDOR_FINGERPRINTS_ROOT, ahead of the names
    /// listed with it.
    /// </summary>
    static class Consts
    {
        internal const string VELDEDOR_EXT_ROOT = "VeldedorExtRoot";
        /// <summary>
        /// Same string as HikParams.GUID.
        /// </summary>
        internal const string GUID = "guid";
        internal const string AUTH_PASSWORD = "AuthPassword";
        internal const string LEADER_CARD = "LeaderCard";
        internal const string CARD_TYPE = "CardType";
        internal const string GROUPS = "Groups";
        internal const string GROUP = "Group";
        internal const string MAX_SWIPE_TIMES = "MaxSwipeTimes";
        internal const string VERIFY_MODE = "VerifyMode";

        internal const string VELDEDOR_FACE_ROOT = "VeldedorFaceBiometric";
        /// <summary>
        /// These two flags share numbering with TEMPLATE1 and TEMPLATE2 below.
        /// </summary>
        internal const string TEMPLATE1_PRESENT = "template1_present";
        internal const string TEMPLATE2_PRESENT = "template2_present";
        internal const string CAPTURE_DATETIME = "captureDateTime";

        internal const string VELDEDOR_FINGERPRINTS_ROOT = "VeldedorFingerprintsBiometric";
        /// <summary>
        /// The only root value here that does not start with Veldedor.
        /// </summary>
        internal const string CAPTURE_DEVICE_ROOT = "CaptureDevice";

        /// <summary>
        /// HikParams.SESSION_FACE_CORE_* values are face_ followed by these strings, except for the
        /// serial key.
        /// </summary>
        internal const string CD_CORE_TYPE = "cd_core_type";
        internal const string CD_CORE_ID = "cd_core_id";
        internal const string CD_CORE_NAME = "cd_core_name";
        internal const string CD_CORE_GUID = "cd_core_guid";
        internal const string CD_HW_TYPE = "cd_hw_type";
        internal const string CD_SERIAL = "cd_serial";

        internal const string QUALITY = "quality";
        internal const string TEMPLATE1 = "template1";
        internal const string TEMPLATE2 = "template2";
        /// <summary>
        /// Same string as HikParams.TEMPLATE. TEMPLATE1 and TEMPLATE2 are separate keys from this
        /// one.
        /// </summary>
        internal const string TEMPLATE = "template";
        internal const string TEMPLATE_LENGTH = "template_length";

        /// <summary>
        /// Same string as HikParams.SESSION_FINGER_NUMBER.
        /// </summary>
        internal const string FINGER_NUMBER = "finger_number";
    }

    /// <summary>
    /// Free is zero, so a field of this type that has not been set reads as Free.
    /// </summary>
    enum CollectMode
    {
        Free = 0,
        ReadPending = 1,
        WritePending = 2
    }
}
