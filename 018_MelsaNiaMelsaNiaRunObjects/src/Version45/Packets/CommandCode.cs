namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
  /// <summary>
  /// Command codes from the server. Members without a value continue from the one before.
  /// </summary>
  internal enum CommandCode
  {
    GET_INPUT_STATES = 28,    // CMD_GET_INPUT_STATES 28 "GETIM"
    SET_DATE_TIME = 27,       // CMD_SET_DATE 27 "SDATA"
    DEC = 29,                 // CMD_DEC 29 "ENC (Enable Door Controller)"
    GET_READER_STATES = 30,   // CMD_GET_READER_STATUS 30 "GETSC"
    ONLINE_MODE = 31,         // CMD_ONLINE_MODE 31 "ONLIN"
    RESTART = 33,             // CMD_RESTART_NOK 33 "RESET"
    /// <summary>
    /// The implicit values continue from 33: EMULATE_PASS 34 through CLEAR_ALARMS 38, GET_PC_INFO
    /// 39, GET_ENVIRONMENTAL_INFO 40 and GET_IAS_STATUS 41.
    /// </summary>
    EMULATE_PASS,             // CMD_EMULATE 34 "EMULW"
    MANAGE_OUTPUT,            // CMD_OUTPUT_MGMT 35 "ARELA"
    READ_STATUS_BYTE,         // CMD_READ_STATUS_BYTE 36 "RDSTS"
    CLEAR_STATUS_BYTE,        // CMD_CLEAR_STATUS_BYTE 37 "CLSTS"
    CLEAR_ALARMS,             // CMD_CLEAR_ALARMS 38 "CLEAR"
    GET_PC_INFO,              // CMD_GET_PC_INFO, "PCINF"
    GET_ENVIRONMENTAL_INFO,   // CMD_GET_ENVIRONMENTAL_INFO, "SENIF"
    GET_IAS_STATUS,           // CMD_GET_IAS_STATUS 41 "IASST"
    /// <summary>
    /// The explicit 43 leaves 42 unused. DISCONNECT_WITH_CONTROLLERS follows as 44.
    /// </summary>
    GET_KONE_CONTR_STATES = 43,// CMD_GET_KONE_CONTR_STATES
    DISCONNECT_WITH_CONTROLLERS,// CMD_DISCONNECT_WITH_CONTROLLERS
    /// <summary>
    /// The explicit 46 restarts numbering. RELOAD_ALL_SCRIPTS is 47, READER_UPDATE 48,
    /// CLOSE_CONNECTION 49 and SET_READER 50. A new member placed here would shift the codes after
    /// it.
    /// </summary>
    DELAY_DISCONNECT = 46,      // CMD_DELAY_DISCONNECT
    RELOAD_ALL_SCRIPTS,         // CMD_RELOAD_ALL_SCRIPTS
    READER_UPDATE,              // CMD_READER_UPDATE
    CLOSE_CONNECTION,           //  CMD_CLOSE_CONNECTION
    SET_READER,                 // CMD_SET_READER
  }
}
