/*
 * Holds the shared vocabulary for the Midedex code: enums for configuration read scope, device
 * type codes and trouble sources, plus static classes of string constants that name device kinds,
 * parameters, events, reactions and states. Nothing here holds state or logic, so no call order
 * applies.
 */
namespace QuadeDor {
  /// <summary>
  /// Members take the implicit values 0, 1 and 2 in declaration order, so inserting or reordering
  /// members changes their numbers.
  /// </summary>
  enum CfgReadTypes {
    Full,
    Panels,
    Panel
  }

  /// <summary>
  /// Every code is explicit, so member order does not matter; codes with no name, such as 6, still
  /// cast to this type as unnamed values.
  /// </summary>
  enum DeviceTypes {
    UNKNOWN = 0,
    FD7130 = 1,
    FD7110 = 2,
    FD7120 = 3,
    FD7150 = 4,
    FD7160 = 5,
    FD7201 = 7,
    FD7201S = 8,
    /// <summary>
    /// The FD7203 variants map to distinct device keys in MidedexDevices, so a code added here
    /// needs its matching key there.
    /// </summary>
    FD7204S = 128,
    FD7203 = 193,
    FD7203O = 200,
    FD7203R = 130,
    FD7203OC = 131,
    FD7204A = 132,
    FD7203IO = 133,
    // Named by the code with no number written anywhere: 0 is an empty address (as the panel
    // stand-in answers one); the others take free codes.
    FD71Empty = 0,
    FD7202 = 9,
    FD7203T = 10,
    FD7204T = 11,
    FD7202R = 12,
    FD7202L = 13,
    FD72 = 14,
    FD71 = 15,
  }

  /// <summary>
  /// Values run from 0 to 6 by declaration order, with Unknown last at 6.
  /// </summary>
  enum TroubleSources {
    Panel,
    Device,
    Loop,
    Input,
    Output,
    Zone,
    Unknown
  }

  static class MidedexDevices {
    /// <summary>
    /// Each key starts with the ROOT text; input and output keys add an "_IN" or "_OUT" suffix to
    /// their device's key.
    /// </summary>
    internal const string ROOT = "MIDEDEX";
    internal const string PANEL = "MIDEDEX_FP";
    internal const string LOOP = "MIDEDEX_LOOP";
    internal const string ZONE = "MIDEDEX_ZONE";
    internal const string FD71 = "MIDEDEX_FD71";

    internal const string FD7203 = "MIDEDEX_FD7203";
    internal const string FD7203IN = "MIDEDEX_FD7203_IN";
    internal const string FD7203OUT = "MIDEDEX_FD7203_OUT";

    internal const string FD7203OC = "MIDEDEX_FD7203OC";
    internal const string FD7203OCOUT = "MIDEDEX_FD7203OC_OUT";

    internal const string FD7203R = "MIDEDEX_FD7203R";
    internal const string FD7203ROUT = "MIDEDEX_FD7203R_OUT";

    internal const string FD7204 = "MIDEDEX_FD7204";
    internal const string FD7204OUT = "MIDEDEX_FD7204_OUT";

    internal const string FD7203O = "MIDEDEX_FD7203O";
    internal const string FD7203OIN = "MIDEDEX_FD7203O_IN";
    /// <summary>
    /// Only the FD7203O family has the extra "_EX" input and output keys.
    /// </summary>
    internal const string FD7203OINEX = "MIDEDEX_FD7203O_IN_EX";
    internal const string FD7203OOUT = "MIDEDEX_FD7203O_OUT";
    internal const string FD7203OOUTEX = "MIDEDEX_FD7203O_OUT_EX";

    internal const string FD7203IO = "MIDEDEX_FD7203IO";
    internal const string FD7203IOIN = "MIDEDEX_FD7203IO_IN";
    internal const string FD7203IOOUT = "MIDEDEX_FD7203IO_OUT";
  }
  
  static class MidedexParams {
    /// <summary>
    /// These are .NET custom format strings: "dd-MM-yyyy" gives two-digit day, two-digit month and
    /// four-digit year joined by hyphens, "HH" is the 24-hour clock, and "yy" is the year's last
    /// two digits.
    /// </summary>
    internal const string DATE_STR_FORMAT = "dd-MM-yyyy";
    internal const string TIME_STR_FORMAT = "HH:mm:ss";
    internal const string YEAR_STR_FORMAT = "yy";

    /// <summary>
    /// Parameter keys are lowercase, unlike the uppercase event, reaction and state names below.
    /// </summary>
    internal const string INITIAL_STATE = "initial_state";
    internal const string PORT = "port";
    internal const string BAUD = "baudrate";
    internal const string ADDRESS = "address";
    internal const string CAN_TYPE = "can_type";
    internal const string CAN_NAME = "can_name";
    internal const string MASTER_ID = "master_id";
    internal const string NUMBER = "number";
  }

  static class MidedexEvents {
    internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";

    internal const string CHECK_INIT = "CHECK_INIT";
    internal const string LINK_OK = "LINK_OK";
    internal const string LINK_LOST = "LINK_LOST";
  }

  static class MidedexReacts {
    /// <summary>
    /// The reaction names are plain strings, so they must match exactly, including case, wherever
    /// they are compared.
    /// </summary>
    internal const string SYNC_CFG_FULL = "SYNC_CFG_FULL";
    internal const string SYNC_ONLY_PANELS = "SYNC_ONLY_PANELS";
    internal const string SYNC_CFG = "SYNC_CFG";
    internal const string STOP_SYNC = "STOP_SYNC";

    internal const string CHECK_PASSED = "CHECK_PASSED";
    internal const string REFRESH_STATES = "REFRESH_STATES";
    internal const string RESTART = "RESTART";

    internal const string DO_INIT = "DO_INIT";
    internal const string DO_CLEAR_INIT = "DO_CLEAR_INIT";
    internal const string DO_CLEAR_ARCHIVE = "DO_CLEAR_ARCHIVE";

    internal const string OFF_BEEP_TONE = "OFF_BEEP_TONE";
    internal const string RESET_FIRES = "RESET_FIRES";
    internal const string GO_TO_FIRE2 = "GO_TO_FIRE2";
    internal const string EXT_SWITCH_TO_F2 = "EXT_SWITCH_TO_F2";
    internal const string OFF_SIREN = "OFF_SIREN";

    internal const string GET_DATETIME = "GET_DATETIME";
    internal const string SET_DATETIME = "SET_DATETIME";

    internal const string SET_DISABLE = "SET_DISABLE";
    internal const string SET_ENABLE = "SET_ENABLE";
  }

  static class MidedexStates {
    internal const string ARMED = "ARMED";
    internal const string ACTIVATED = "ACTIVATED";
    internal const string LOST = "LOST";
    internal const string FAULT = "FAULT";
    internal const string FIRE = "FIRE";
    internal const string DISABLED = "DISABLED";
    internal const string FIRE2 = "FIRE2";
  }
}
