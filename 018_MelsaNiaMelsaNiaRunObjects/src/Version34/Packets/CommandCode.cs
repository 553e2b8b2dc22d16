/*
 * Maps command names to numeric codes. Every member has an explicit value, so reordering the lines
 * never changes a code.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    internal enum CommandCode
    {
        GET_INPUT_STATES = 28,
        /// <summary>
        /// SET_DATE_TIME is valued 27 although it is listed after 28. No member has 32 or 42.
        /// </summary>
        SET_DATE_TIME = 27,
        DEC = 29,
        //mobile
        GET_READER_STATES = 30,
        //PC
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
        DISCONNECT_WITH_CONTROLLERS = 44
    }
}
