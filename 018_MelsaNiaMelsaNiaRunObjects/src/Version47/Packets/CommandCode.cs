/*
 * Holds the same names and values as the Version46 CommandCode enum, but as a separate type, so a
 * value moves between the two enums only through an explicit cast. Numbers such as 32 or 42 have
 * no member.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    internal enum CommandCode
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
        SET_READER = 50
    }
}
