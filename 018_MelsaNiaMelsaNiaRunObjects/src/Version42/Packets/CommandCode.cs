/*
 * Each member has an explicit value, so the order of the lines never changes a number:
 * SET_DATE_TIME is 27 even though it is listed after the 28. Among the members, no value is 32, 42
 * or 45.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    enum CommandCode
    {
        GET_INPUT_STATES = 28,
        SET_DATE_TIME = 27,
        DEC = 29,
        GET_READER_STATES = 30,
        ONLINE_MODE = 31,
        RESTART = 33,
        EMULATE_PASS = 34,
        MANAGE_OUTPUT = 35,
        READ_STATUS_BYTE = 36,
        CLEAR_STATUS_BYTE = 37,
        CLEAR_ALARMS = 38,
        GET_PC_INFO = 39,
        GET_ENVIRONMENTAL_INFO = 40,
        GET_IAS_STATUS = 41,
        GET_KONE_CONTR_STATES = 43,
        DISCONNECT_WITH_CONTROLLERS = 44,
        DELAY_DISCONNECT = 46,
        RELOAD_ALL_SCRIPTS = 47,
        READER_UPDATE = 48,
        CLOSE_CONNECTION = 49,
        SET_READER = 50,
    }
}
