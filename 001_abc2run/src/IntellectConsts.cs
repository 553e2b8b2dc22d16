/*
 * Collects the string and integer constants that name events, objects, parameters, reactions and
 * states. Nested static classes serve only as namespaces: Events, Objects, Params, Reacts and
 * States, with Abc2, Arc and ArcReader subgroups inside. Every value is a compile-time const, so
 * it can appear in switch case labels, and the compiler copies the literal into each use. Several
 * identical strings sit under different groups, so a value alone does not show which group it came
 * from; the surrounding context has to settle that.
 */
using abc_2_run.Communication;

namespace abc_2_run
{
    /// <summary>
    /// Holds no state and no methods; every member is a nested class or a const, so nothing needs
    /// initializing or calling in any order.
    /// </summary>
    internal static class IntellectConsts
    {
        /// <summary>
        /// Holds the only integer constant in this class; every other constant is a string.
        /// </summary>
        internal static class Consts
        {
            /// <summary>
            /// 2353 lies within the 0 to 65535 range of a TCP or UDP port number.
            /// </summary>
            internal const int PORT = 2353;
        }
        /// <summary>
        /// Event names. In this top-level group each value is spelled exactly like its constant's
        /// name, so editing a string changes what every use compares against, while the name stays
        /// the same.
        /// </summary>
        internal static class Events
        {
            /// <summary>
            /// Most values end in _EVENT, but BUTTON_ACCESS_REQUEST, BUTTON_ACCESS_ABSENT,
            /// BUTTON_ACCESS_PRESENT, READER_BLOCKADE_ON, READER_BLOCKADE_OFF,
            /// ACCESS_PERMIT_REQUEST and INTELLECT_ACCESS_PERMIT_REQUEST do not, so a suffix test
            /// cannot pick out the event strings.
            /// </summary>
            internal const string PASSAGE_ERROR_EVENT                       = "PASSAGE_ERROR_EVENT";
            internal const string POR_PROGRAMM_DELAY_EVENT                  = "POR_PROGRAMM_DELAY_EVENT";
            internal const string POR_EVENT                                 = "POR_EVENT";
            internal const string PROGRAMM_MODE_EVENT                       = "PROGRAMM_MODE_EVENT";
            internal const string WORK_MODE_EVENT                           = "WORK_MODE_EVENT";
            internal const string SET_CONNECT_EVENT                         = "SET_CONNECT_EVENT";
            /// <summary>
            /// Seven values share the LOST_CONNECT_ prefix, and LOST_CONNECT_ID is also the start
            /// of LOST_CONNECT_ID_RX8_EVENT, so compare whole strings to tell these apart.
            /// </summary>
            internal const string LOST_CONNECT_ID_EVENT                     = "LOST_CONNECT_ID_EVENT";
            internal const string LOST_CONNECT_ID_RX8_EVENT                 = "LOST_CONNECT_ID_RX8_EVENT";
            internal const string LOST_CONNECT_DATA_RX8_EVENT               = "LOST_CONNECT_DATA_RX8_EVENT";
            internal const string LOST_CONNECT_CS_EVENT                     = "LOST_CONNECT_CS_EVENT";
            internal const string LOST_CONNECT_FE_EVENT                     = "LOST_CONNECT_FE_EVENT";
            internal const string LOST_CONNECT_TIME_EVENT                   = "LOST_CONNECT_TIME_EVENT";
            internal const string LOST_CONNECT_PL_EVENT                     = "LOST_CONNECT_PL_EVENT";
            /// <summary>
            /// DC and AC each have a trouble and a norm event, while States holds only one combined
            /// AC_DC_TROUBLE name for Abc2 and for Arc.
            /// </summary>
            internal const string DC_TROUBLE_EVENT                          = "DC_TROUBLE_EVENT";
            internal const string DC_NORM_EVENT                             = "DC_NORM_EVENT";
            internal const string AC_TROUBLE_EVENT                          = "AC_TROUBLE_EVENT";
            internal const string AC_NORM_EVENT                             = "AC_NORM_EVENT";
            internal const string TAMPER_ZONE_GUARD_EVENT                   = "TAMPER_ZONE_GUARD_EVENT";
            internal const string TAMPER_ZONE_ALARM_EVENT                   = "TAMPER_ZONE_ALARM_EVENT";
            internal const string ACCESS_ZONE_GUARD_EVENT                   = "ACCESS_ZONE_GUARD_EVENT";
            internal const string ACCESS_ZONE_ALARM_EVENT                   = "ACCESS_ZONE_ALARM_EVENT";
            internal const string FIRE_SENSOR_ZONE_NORM_EVENT               = "FIRE_SENSOR_ZONE_NORM_EVENT";
            internal const string FIRE_SENSOR_ZONE_ALARM_EVENT              = "FIRE_SENSOR_ZONE_ALARM_EVENT";
            internal const string FIRE_ALARM_OFF_EVENT                      = "FIRE_ALARM_OFF_EVENT";
            internal const string FIRE_ALARM_ON_EVENT                       = "FIRE_ALARM_ON_EVENT";
            internal const string OPERATOR_FIRE_ALARM_OFF_EVENT             = "OPERATOR_FIRE_ALARM_OFF_EVENT";
            internal const string ALT_SENSOR_OPEN_EVENT                     = "ALT_SENSOR_OPEN_EVENT";
            internal const string ALT_SENSOR_CLOSE_EVENT                    = "ALT_SENSOR_CLOSE_EVENT";
            internal const string BUTTON_ACCESS_REQUEST                     = "BUTTON_ACCESS_REQUEST";
            internal const string BUTTON_ACCESS_ABSENT                      = "BUTTON_ACCESS_ABSENT";
            internal const string BUTTON_ACCESS_PRESENT                     = "BUTTON_ACCESS_PRESENT";
            internal const string ALL_FLOOR_BUTTON_ACCESS_EVENT             = "ALL_FLOOR_BUTTON_ACCESS_EVENT";
            internal const string FREE_PASSAGE_PRESENT_EVENT                = "FREE_PASSAGE_PRESENT_EVENT";
            internal const string EMERGENCY_PASSAGE_PRESENT_EVENT           = "EMERGENCY_PASSAGE_PRESENT_EVENT";
            internal const string READER_BLOCKADE_ON                        = "READER_BLOCKADE_ON";
            internal const string READER_BLOCKADE_OFF                       = "READER_BLOCKADE_OFF";
            internal const string EMERGENCY_OPEN_EVENT                      = "EMERGENCY_OPEN_EVENT";
            internal const string TAMBOUR_POR_EVENT                         = "TAMBOUR_POR_EVENT";
            internal const string TAMBOUR_ALARM_EVENT                       = "TAMBOUR_ALARM_EVENT";
            internal const string TAMBOUR_OPERATOR_RESET_EVENT              = "TAMBOUR_OPERATOR_RESET_EVENT";
            internal const string TAMBOUR_MANUAL_RESET_EVENT                = "TAMBOUR_MANUAL_RESET_EVENT";
            internal const string TAMBOUR_TIMEOUT_RESET_EVENT               = "TAMBOUR_TIMEOUT_RESET_EVENT";
            internal const string TAMBOUR_MANUAL_MODE_EVENT                 = "TAMBOUR_MANUAL_MODE_EVENT";
            /// <summary>
            /// ALARM exists for zones 1, 2, 3, 5 and 6, while SHORT_SC, DISRUPT and CORRECT exist
            /// only for zones 2, 3, 5 and 6; a name such as GRC_ZONE4_ALARM_EVENT or
            /// GRC_ZONE1_DISRUPT_EVENT equals none of these constants.
            /// </summary>
            internal const string GRC_ZONE1_ALARM_EVENT                     = "GRC_ZONE1_ALARM_EVENT";
            internal const string GRC_ZONE2_ALARM_EVENT                     = "GRC_ZONE2_ALARM_EVENT";
            internal const string GRC_ZONE3_ALARM_EVENT                     = "GRC_ZONE3_ALARM_EVENT";
            internal const string GRC_ZONE5_ALARM_EVENT                     = "GRC_ZONE5_ALARM_EVENT";
            internal const string GRC_ZONE6_ALARM_EVENT                     = "GRC_ZONE6_ALARM_EVENT";
            internal const string GRC_ZONE2_SHORT_SC_EVENT                  = "GRC_ZONE2_SHORT_SC_EVENT";
            internal const string GRC_ZONE3_SHORT_SC_EVENT                  = "GRC_ZONE3_SHORT_SC_EVENT";
            internal const string GRC_ZONE5_SHORT_SC_EVENT                  = "GRC_ZONE5_SHORT_SC_EVENT";
            internal const string GRC_ZONE6_SHORT_SC_EVENT                  = "GRC_ZONE6_SHORT_SC_EVENT";
            internal const string GRC_ZONE2_DISRUPT_EVENT                   = "GRC_ZONE2_DISRUPT_EVENT";
            internal const string GRC_ZONE3_DISRUPT_EVENT                   = "GRC_ZONE3_DISRUPT_EVENT";
            internal const string GRC_ZONE5_DISRUPT_EVENT                   = "GRC_ZONE5_DISRUPT_EVENT";
            internal const string GRC_ZONE6_DISRUPT_EVENT                   = "GRC_ZONE6_DISRUPT_EVENT";
            internal const string GRC_ZONE2_CORRECT_EVENT                   = "GRC_ZONE2_CORRECT_EVENT";
            internal const string GRC_ZONE3_CORRECT_EVENT                   = "GRC_ZONE3_CORRECT_EVENT";
            internal const string GRC_ZONE5_CORRECT_EVENT                   = "GRC_ZONE5_CORRECT_EVENT";
            internal const string GRC_ZONE6_CORRECT_EVENT                   = "GRC_ZONE6_CORRECT_EVENT";
            internal const string GRC_GROUP_ALARM_EVENT                     = "GRC_GROUP_ALARM_EVENT";
            internal const string GRC_GROUP_SYSOP_GUARD_EVENT               = "GRC_GROUP_SYSOP_GUARD_EVENT";
            internal const string GRC_GROUP_SYSOP_MASK_EVENT                = "GRC_GROUP_SYSOP_MASK_EVENT";
            /// <summary>
            /// Twelve ACCESS_FORBID_ suffixes follow (UC, LC, P, APB, DC, ALN, TZ, FPC, MP, MA, FR,
            /// AL), plus GU further down. Because ACCESS_FORBID_AL begins both
            /// ACCESS_FORBID_AL_EVENT and ACCESS_FORBID_ALN_EVENT, compare whole values rather than
            /// prefixes.
            /// </summary>
            internal const string ACCESS_FORBID_UC_EVENT                    = "ACCESS_FORBID_UC_EVENT";
            internal const string ACCESS_FORBID_LC_EVENT                    = "ACCESS_FORBID_LC_EVENT";
            internal const string ACCESS_FORBID_P_EVENT                     = "ACCESS_FORBID_P_EVENT";
            internal const string ACCESS_FORBID_APB_EVENT                   = "ACCESS_FORBID_APB_EVENT";
            internal const string ACCESS_FORBID_DC_EVENT                    = "ACCESS_FORBID_DC_EVENT";
            internal const string ACCESS_FORBID_ALN_EVENT                   = "ACCESS_FORBID_ALN_EVENT";
            internal const string ACCESS_FORBID_TZ_EVENT                    = "ACCESS_FORBID_TZ_EVENT";
            internal const string ACCESS_FORBID_FPC_EVENT                   = "ACCESS_FORBID_FPC_EVENT";
            internal const string ACCESS_FORBID_MP_EVENT                    = "ACCESS_FORBID_MP_EVENT";
            internal const string ACCESS_FORBID_MA_EVENT                    = "ACCESS_FORBID_MA_EVENT";
            internal const string ACCESS_FORBID_FR_EVENT                    = "ACCESS_FORBID_FR_EVENT";
            internal const string ACCESS_FORBID_AL_EVENT                    = "ACCESS_FORBID_AL_EVENT";
            internal const string PASSAGE_PRESENT_EVENT                     = "PASSAGE_PRESENT_EVENT";
            internal const string PASSAGE_ABSENT_EVENT                      = "PASSAGE_ABSENT_EVENT";
            internal const string GUARD_CONTROL_FORBID_EVENT                = "GUARD_CONTROL_FORBID_EVENT";
            internal const string GRC_MASK_EVENT                            = "GRC_MASK_EVENT";
            internal const string GRC_EXIT_GUARD_EVENT                      = "GRC_EXIT_GUARD_EVENT";
            internal const string GRC_NOT_READY_EVENT                       = "GRC_NOT_READY_EVENT";
            internal const string GRC_REPEAT_ATTEMPT_GUARD_EVENT            = "GRC_REPEAT_ATTEMPT_GUARD_EVENT";
            internal const string GRC_REPEAT_ATTEMPT_MASK_EVENT             = "GRC_REPEAT_ATTEMPT_MASK_EVENT";
            internal const string GRC_FALSE_PIN_CODE_EVENT                  = "GRC_FALSE_PIN_CODE_EVENT";
            internal const string GROUP_CONTROL_REQUEST_EVENT               = "GROUP_CONTROL_REQUEST_EVENT";
            internal const string GROUP_CONTROL_FORBID_EVENT                = "GROUP_CONTROL_FORBID_EVENT";
            /// <summary>
            /// Stands apart from the other ACCESS_FORBID_ values, so a search for that prefix must
            /// not stop at the first block.
            /// </summary>
            internal const string ACCESS_FORBID_GU_EVENT                    = "ACCESS_FORBID_GU_EVENT";

            /// <summary>
            /// The three manual-mode names match by word the Open, Close and Duty members of
            /// AbcLiftMode and the ArcReader reactions OPEN, CLOSE and DUTY.
            /// </summary>
            internal const string ACCESS_PERMIT_REQUEST                     = "ACCESS_PERMIT_REQUEST";
            internal const string READER_MANUAL_OPEN_MODE_EVENT             = "READER_MANUAL_OPEN_MODE_EVENT";
            internal const string READER_MANUAL_CLOSE_MODE_EVENT            = "READER_MANUAL_CLOSE_MODE_EVENT";
            internal const string READER_MANUAL_DUTY_MODE_EVENT             = "READER_MANUAL_DUTY_MODE_EVENT";

            /// <summary>
            /// INTELLECT_ variants exist only for the permit request and for five forbid suffixes
            /// (UC, P, DC, TZ, AL). Prefixing INTELLECT_ to ACCESS_FORBID_LC_EVENT, for example,
            /// gives a string that matches no constant.
            /// </summary>
            internal const string INTELLECT_ACCESS_PERMIT_REQUEST           = "INTELLECT_ACCESS_PERMIT_REQUEST";
            internal const string INTELLECT_ACCESS_FORBID_UC_EVENT          = "INTELLECT_ACCESS_FORBID_UC_EVENT";
            internal const string INTELLECT_ACCESS_FORBID_P_EVENT           = "INTELLECT_ACCESS_FORBID_P_EVENT";
            internal const string INTELLECT_ACCESS_FORBID_DC_EVENT          = "INTELLECT_ACCESS_FORBID_DC_EVENT";
            internal const string INTELLECT_ACCESS_FORBID_TZ_EVENT          = "INTELLECT_ACCESS_FORBID_TZ_EVENT";
            internal const string INTELLECT_ACCESS_FORBID_AL_EVENT          = "INTELLECT_ACCESS_FORBID_AL_EVENT";

            /// <summary>
            /// Abc2 event names, kept in their own class so they can share words with other groups
            /// without clashing; most values here are spelled like their names.
            /// </summary>
            internal static class Abc2
            {
                /// <summary>
                /// Here the constant name and its value differ: CONENCTED holds the string
                /// CONNECTED and DISCONENCTED holds DISCONNECTED, so a text search for the value
                /// will not find the constant name.
                /// </summary>
                internal const string CONENCTED                         = "CONNECTED";
                internal const string DISCONENCTED                      = "DISCONNECTED";

                internal const string UNHANDLED_EVENT                   = "UNHANDLED_EVENT";

                internal const string INTERNAL_MODULE_ERROR             = "INTERNAL_MODULE_ERROR";

                /// <summary>
                /// Most results here follow one pattern: a Reacts.Abc2 name plus _SUCCESS or _FAIL,
                /// so SET_IP gives SET_IP_SUCCESS and SET_IP_FAIL. Every Reacts.Abc2 name has such
                /// a pair, so a rename on one side has to be repeated on the other to keep that
                /// pairing.
                /// </summary>
                internal const string SET_IP_SUCCESS                    = "SET_IP_SUCCESS";
                internal const string SET_IP_FAIL                       = "SET_IP_FAIL";

                internal const string WRITE_DATE_TIME_SUCCESS           = "WRITE_DATE_TIME_SUCCESS";
                internal const string WRITE_DATE_TIME_FAIL              = "WRITE_DATE_TIME_FAIL";

                /// <summary>
                /// WRITE_RAM_MAP and WRITE_CONFIG each have four values: the bare name, _SUCCESS,
                /// _FAIL and _IN_PROCESS. Each bare string is identical to the Reacts.Abc2 constant
                /// of the same name, so as strings that event and that reaction compare equal.
                /// </summary>
                internal const string WRITE_RAM_MAP                     = "WRITE_RAM_MAP";
                internal const string WRITE_RAM_MAP_SUCCESS             = "WRITE_RAM_MAP_SUCCESS";
                internal const string WRITE_RAM_MAP_FAIL                = "WRITE_RAM_MAP_FAIL";
                internal const string WRITE_RAM_MAP_IN_PROCESS          = "WRITE_RAM_MAP_IN_PROCESS";

                internal const string WRITE_CONFIG                      = "WRITE_CONFIG";
                internal const string WRITE_CONFIG_SUCCESS              = "WRITE_CONFIG_SUCCESS";
                internal const string WRITE_CONFIG_FAIL                 = "WRITE_CONFIG_FAIL";
                internal const string WRITE_CONFIG_IN_PROCESS           = "WRITE_CONFIG_IN_PROCESS";

                /// <summary>
                /// WRITE_ACS has success, fail and in-process values but no bare event value; the
                /// bare WRITE_ACS string is found only in Reacts.Abc2.
                /// </summary>
                internal const string WRITE_ACS_SUCCESS                 = "WRITE_ACS_SUCCESS";
                internal const string WRITE_ACS_FAIL                    = "WRITE_ACS_FAIL";
                internal const string WRITE_ACS_IN_PROCESS              = "WRITE_ACS_IN_PROCESS";

                /// <summary>
                /// SYNCRONIZATION_ACS has a bare value, success and fail, but no in-process value
                /// and no reaction of that name in Reacts.Abc2.
                /// </summary>
                internal const string SYNCRONIZATION_ACS                = "SYNCRONIZATION_ACS";
                internal const string SYNCRONIZATION_ACS_SUCCESS        = "SYNCRONIZATION_ACS_SUCCESS";
                internal const string SYNCRONIZATION_ACS_FAIL           = "SYNCRONIZATION_ACS_FAIL";

                /// <summary>
                /// Time zones and access levels have add, remove and update results, while cards
                /// further down have only add and remove; none of these has a reaction name in
                /// Reacts.Abc2.
                /// </summary>
                internal const string ADD_TIME_ZONE_SUCCESS             = "ADD_TIME_ZONE_SUCCESS";
                internal const string ADD_TIME_ZONE_FAIL                = "ADD_TIME_ZONE_FAIL";

                internal const string REMOVE_TIME_ZONE_SUCCESS          = "REMOVE_TIME_ZONE_SUCCESS";
                internal const string REMOVE_TIME_ZONE_FAIL             = "REMOVE_TIME_ZONE_FAIL";

                internal const string UPDATE_TIME_ZONE_SUCCESS          = "UPDATE_TIME_ZONE_SUCCESS";
                internal const string UPDATE_TIME_ZONE_FAIL             = "UPDATE_TIME_ZONE_FAIL";

                internal const string ADD_ACCESS_LEVEL_SUCCESS          = "ADD_ACCESS_LEVEL_SUCCESS";
                internal const string ADD_ACCESS_LEVEL_FAIL             = "ADD_ACCESS_LEVEL_FAIL";

                internal const string REMOVE_ACCESS_LEVEL_SUCCESS       = "REMOVE_ACCESS_LEVEL_SUCCESS";
                internal const string REMOVE_ACCESS_LEVEL_FAIL          = "REMOVE_ACCESS_LEVEL_FAIL";

                internal const string UPDATE_ACCESS_LEVEL_SUCCESS       = "UPDATE_ACCESS_LEVEL_SUCCESS";
                internal const string UPDATE_ACCESS_LEVEL_FAIL          = "UPDATE_ACCESS_LEVEL_FAIL";

                internal const string ADD_CARD_SUCCESS                  = "ADD_CARD_SUCCESS";
                internal const string ADD_CARD_FAIL                     = "ADD_CARD_FAIL";

                internal const string REMOVE_CARD_SUCCESS               = "REMOVE_CARD_SUCCESS";
                internal const string REMOVE_CARD_FAIL                  = "REMOVE_CARD_FAIL";

                internal const string FIRE_ALARM_DEACTIVATE_SUCCESS     = "FIRE_ALARM_DEACTIVATE_SUCCESS";
                internal const string FIRE_ALARM_DEACTIVATE_FAIL        = "FIRE_ALARM_DEACTIVATE_FAIL";
            }
            
            /// <summary>
            /// ArcReader results: each of the six Reacts.ArcReader names has a _SUCCESS and a _FAIL
            /// value here, so ARC_OFF gives ARC_OFF_SUCCESS and ARC_OFF_FAIL.
            /// </summary>
            internal static class ArcReader
            {
                internal const string DUTY_SUCCESS                      = "DUTY_SUCCESS";
                internal const string DUTY_FAIL                         = "DUTY_FAIL";

                internal const string CLOSE_SUCCESS                     = "CLOSE_SUCCESS";
                internal const string CLOSE_FAIL                        = "CLOSE_FAIL";

                internal const string OPEN_SUCCESS                      = "OPEN_SUCCESS";
                internal const string OPEN_FAIL                         = "OPEN_FAIL";

                internal const string FORCED_ACCESS_SUCCESS             = "FORCED_ACCESS_SUCCESS";
                internal const string FORCED_ACCESS_FAIL                = "FORCED_ACCESS_FAIL";

                internal const string ARC_ON_SUCCESS                    = "ARC_ON_SUCCESS";
                internal const string ARC_ON_FAIL                       = "ARC_ON_FAIL";

                internal const string ARC_OFF_SUCCESS                   = "ARC_OFF_SUCCESS";
                internal const string ARC_OFF_FAIL                      = "ARC_OFF_FAIL";

                /// <summary>
                /// Name and value both spell INTELELCT, so these strings do not start with the
                /// INTELLECT_ prefix of the top-level events and a search for INTELLECT_ misses
                /// them; the pair has no matching reaction.
                /// </summary>
                internal const string INTELELCT_FORCED_ACCESS_SUCCESS   = "INTELELCT_FORCED_ACCESS_SUCCESS";
                internal const string INTELELCT_FORCED_ACCESS_FAIL      = "INTELELCT_FORCED_ACCESS_FAIL";
            }
        }
        /// <summary>
        /// Object type names. ABC_2 is a prefix of both other values, and ABC_2_ARC is a prefix of
        /// ABC_2_ARC_READER, so a StartsWith test on ABC_2 matches all three and one on ABC_2_ARC
        /// matches two; use equality to tell them apart.
        /// </summary>
        internal static class Objects
        {
            internal const string ABC_2 = "ABC_2";
            internal const string ARC = "ABC_2_ARC";
            internal const string ARC_READER = "ABC_2_ARC_READER";
        }
        /// <summary>
        /// Parameter keys. Every value starts with an underscore and is lower case, unlike the
        /// upper-case event, reaction and state strings.
        /// </summary>
        internal static class Params
        {
            /// <summary>
            /// Four keys start with _fire_sensor_, and two differ only in the final line0 or line1.
            /// </summary>
            internal static class Abc2
            {
                internal const string CONNECTION_TYPE = "_connection_type";
                internal const string UDP_ADDRESS = "_udp_address";
                internal const string UDP_COMMAND_PORT = "_udp_command_port";
                internal const string UDP_EVENT_PORT = "_udp_event_port";
                internal const string CONTROLLER_VERSION = "_controller_version";
                internal const string ABC_ID = "_abc_id";
                internal const string SET_IP_TIMEOUT = "_set_ip_timeout";
                internal const string AUTO_CORRECT_SEASON_TIME = "_auto_correct_season_time";
                internal const string FIRE_SENSOR_USE = "_fire_sensor_use";
                internal const string FIRE_SENSOR_NORMALY_OPEN = "_fire_sensor_normaly_open";
                internal const string FIRE_SENSOR_DEACTIVATE_BY_OPERATOR = "_fire_sensor_deactivate_by_operator";
                internal const string FIRE_SENSOR_UNLOCK_INDIVIDUALLY = "_fire_sensor_unlock_individually";
                internal const string USART_USE_LINE0 = "_usart_use_line0";
                internal const string USART_USE_LINE1 = "_usart_use_line1";
                internal const string RAM_MAP = "_ram_map";
                internal const string WRITE_EXPIRED_CARD = "_write_expired_card";
                internal const string DYNAMIC = "_dynamic";
                internal const string UNHANDLED_EVENTS = "_unhandled_events";
            }
            internal static class Arc
            {
                /// <summary>
                /// Arc and ArcReader both use _address, so that key string alone does not show
                /// which object type it belongs to.
                /// </summary>
                internal const string ADDRESS = "_address";
                internal const string LINE = "_line";
            }
            /// <summary>
            /// Apart from the shared _address, the six other ArcReader keys appear nowhere else in
            /// Params.
            /// </summary>
            internal static class ArcReader
            {
                internal const string ADDRESS = "_address";
                internal const string DEACTIVATE_CARD_GUEST = "_deactivate_card_guest";
                internal const string ANTIPASSBACK_IGNORE = "_antipassback_ignore";
                internal const string IGNORE_FIRE_SENSOR = "_ignore_fire_sensor";
                internal const string TAMBOUR = "_tambour";
                internal const string UNLOCK_TIME = "_unlock_time";
                internal const string PASSAGE_TIME = "_passage_time";
            }
        }
        /// <summary>
        /// Reaction names. Each value is spelled like its constant name and has no suffix; the
        /// matching result events in Events add _SUCCESS and _FAIL.
        /// </summary>
        internal static class Reacts
        {
            internal static class Abc2
            {
                internal const string SET_IP                            = "SET_IP";
                internal const string WRITE_DATE_TIME                   = "WRITE_DATE_TIME";
                internal const string WRITE_RAM_MAP                     = "WRITE_RAM_MAP";
                internal const string WRITE_CONFIG                      = "WRITE_CONFIG";
                internal const string WRITE_ACS                         = "WRITE_ACS";
                internal const string FIRE_ALARM_DEACTIVATE             = "FIRE_ALARM_DEACTIVATE";
            }
            /// <summary>
            /// DUTY, CLOSE and OPEN here are the same strings as States.ArcReader DUTY, CLOSE and
            /// OPEN, so a reaction and a state with these values compare equal as strings.
            /// </summary>
            internal static class ArcReader
            {
                internal const string DUTY                              = "DUTY";
                internal const string CLOSE                             = "CLOSE";
                internal const string OPEN                              = "OPEN";
                internal const string FORCED_ACCESS                     = "FORCED_ACCESS";
                internal const string ARC_ON                            = "ARC_ON";
                internal const string ARC_OFF                           = "ARC_OFF";
            }
        }
        /// <summary>
        /// State names. UNKNOWN is defined in all three groups, and AC_DC_TROUBLE in Abc2 and Arc,
        /// with identical strings, so equal values from different groups cannot be told apart by
        /// string comparison.
        /// </summary>
        internal static class States
        {
            internal static class Abc2
            {
                /// <summary>
                /// WORK_MODE and PROGRAMM_MODE share their stems with WORK_MODE_EVENT and
                /// PROGRAMM_MODE_EVENT, but the _EVENT suffix keeps these states from equalling
                /// those event values.
                /// </summary>
                internal const string UNKNOWN                           = "UNKNOWN";
                internal const string WORK_MODE                         = "WORK_MODE";
                internal const string PROGRAMM_MODE                     = "PROGRAMM_MODE";
                internal const string FIRE_ALARM                        = "FIRE_ALARM";
                internal const string FIRE_SENSOR_ZONE                  = "FIRE_SENSOR_ZONE";
                internal const string AC_DC_TROUBLE                     = "AC_DC_TROUBLE";
                internal const string TAMPER_ZONE                       = "TAMPER_ZONE";
            }
            /// <summary>
            /// NORMAL exists only in this Arc group.
            /// </summary>
            internal static class Arc
            {
                internal const string UNKNOWN                           = "UNKNOWN";
                internal const string AC_DC_TROUBLE                     = "AC_DC_TROUBLE";
                internal const string TAMPER_ALARM                      = "TAMPER_ALARM";
                internal const string NORMAL                            = "NORMAL";
            }
            internal static class ArcReader
            {
                internal const string UNKNOWN                           = "UNKNOWN";
                /// <summary>
                /// Both the name and the value are spelled DISCONENCT, so this state string never
                /// equals the DISCONNECTED value in Events.Abc2.
                /// </summary>
                internal const string DISCONENCT                        = "DISCONENCT";
                internal const string ACCESS_ALARM                      = "ACCESS_ALARM";
                internal const string ERROR_PASSAGE                     = "ERROR_PASSAGE";
                internal const string DUTY                              = "DUTY";
                internal const string OPEN                              = "OPEN";
                internal const string CLOSE                             = "CLOSE";
                internal const string RAR_CONTROL                       = "RAR_CONTROL";
            }
        }
    }
}
