/*
 * Gives names to numeric codes exchanged with the native SDK. Each enum declares an underlying
 * type (byte, ushort, int or uint) so it can stand in for a native field of exactly that width.
 * Every member has an explicit value, so renumbering one changes what a received or sent code
 * means.
 */
namespace DalvaTo
{
    /// <summary>
    /// HumanDetection, LiveDetAntiAttack and LiveDetectLevel reserve 0 as INVALID, so a zeroed
    /// field reads as INVALID rather than as a real setting.
    /// </summary>
    internal enum HumanDetection : byte
    {
        INVALID = 0,
        DISABLED = 1,
        ENABLED = 2,
    }

    internal enum IComLockTypes : byte
    {
        NORMAL = 0,
        SMART = 1,
    }

    internal enum ITSAlarmInfoType : byte
    {
        PAST_ALARM = 0,
        NEW_ALARM = 1,
    }

    internal enum InModuleType : byte
    {
        LOCAL_ZONE = 1,
        SINGLE_ZONE = 2,
        DUAL_ZONE = 3,
        EIGHT_ZONE = 4,
        EIGHT_CH_ANALOG_ZONE = 5,
        SINGLE_ZONE_TRIGGER = 6,
        ONE_DOOR_DAC = 7,
        TWO_DOOR_DAC = 8,
        FOUR_DOOR_DAC = 9,
    }

    /// <summary>
    /// int-backed and starting at 1, so a zero value has no member name.
    /// </summary>
    internal enum InfoResultEnum : int
    {
        ADD = 1,
        UPDATE = 2,
        DEC = 3,
        RESTART = 4,
        UPDATEFAIL = 5,
    }

    /// <summary>
    /// Values are not contiguous: 178, 192 to 194 and 199 to 203 have no member. A code without a
    /// member still casts in, where ToString yields the bare number and Enum.IsDefined returns
    /// false.
    /// </summary>
    internal enum InformationMinorEventEnum : uint
    {
        HDD_INFO = 161,
        SMART_INFO = 162,
        REC_START = 163,
        REC_STOP = 164,
        REC_OVERDUE = 165,
        LINK_START = 166,
        LINK_STOP = 167,
        NET_DISK_INFO = 168,
        RAID_INFO = 169,
        RUN_STATUS_INFO = 170,
        SPARE_START_BACKUP = 171,
        SPARE_STOP_BACKUP = 172,
        SPARE_CLIENT_INFO = 173,
        ANR_RECORD_START = 174,
        ANR_RECORD_END = 175,
        ANR_ADD_TIME_QUANTUM = 176,
        ANR_DEL_TIME_QUANTUM = 177,
        PIC_REC_START = 179,
        PIC_REC_STOP = 180,
        PIC_REC_OVERDUE = 181,
        CLIENT_LOGIN = 182,
        CLIENT_RELOGIN = 183,
        CLIENT_LOGOUT = 184,
        CLIENT_SYNC_START = 185,
        CLIENT_SYNC_STOP = 186,
        CLIENT_SYNC_SUCC = 187,
        CLIENT_SYNC_EXCP = 188,
        GLOBAL_RECORD_ERR_INFO = 189,
        BUFFER_STATE = 190,
        DISK_ERRORINFO_V2 = 191,
        UNLOCK_RECORD = 195,
        VIS_ALARM = 196,
        TALK_RECORD = 197,
        ACCESSORIES_MESSAGE = 198,
        EZVIZ_OPERATION = 204,
    }

    internal enum LeaderCardMode : byte
    {
        DISABLE = 0,
        NORMAL_OPEN = 1,
        AUTHORIZATION = 2,
    }

    internal enum LiveDetAntiAttack : byte
    {
        INVALID = 0,
        DISABLE = 1,
        ENABLE = 2,
    }

    internal enum LiveDetectLevel : byte
    {
        INVALID = 0,
        LOW = 1,
        MEDIUM = 2,
        HIGH = 3,
    }

    /// <summary>
    /// Backed by ushort for a two-byte field. After OFFLINE and ONLINE, the values 2 to 9 run
    /// through RS485_P1 and RS485_P2 for C1 to C4 in that order.
    /// </summary>
    internal enum LocalControllerStatus : ushort
    {
        OFFLINE = 0,
        ONLINE = 1,
        RS485_P1_C1 = 2,
        RS485_P2_C1 = 3,
        RS485_P1_C2 = 4,
        RS485_P2_C2 = 5,
        RS485_P1_C3 = 6,
        RS485_P2_C3 = 7,
        RS485_P1_C4 = 8,
        RS485_P2_C4 = 9,
    }

    internal enum LoginHTTPSEnum : byte
    {
        TCP = 0,
        TLS = 1,
        ADAPT = 2,
    }

    internal enum LoginModesEnum : byte
    {
        PRIVATE = 0,
        ISAPI = 1,
        ADAPT = 2,
    }

    /// <summary>
    /// uint values passed as dwDataType to NET_DVR_SendRemoteConfig.
    /// </summary>
    internal enum LongCfgSendDataTypesEnum : uint
    {
        DVR_VEHICLE_CHECK = 1,
        MSC_SEND_DATA = 2,
        ACS_SEND_DATA = 3,
        TME_CARD_SEND_DATA = 4,
        TME_VEHICLE_SEND_DATA = 5,
        DVR_DEBUG_CMD = 6,
        DVR_SCREEN_CTRL_CMD = 7,
        CVR_PASSBACK_SEND_DATA = 8,
        ACS_INTELLIGENT_IDENTITY_DATA = 9,
        VIDEO_INTERCOM_SEND_DATA = 10,
        ENUM_SEND_JSON_DATA = 11,
    }
}
