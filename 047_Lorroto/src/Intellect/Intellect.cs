/*
 * Defines the string codes the rest of the program passes around. Events holds upper-case codes
 * for device, controller and task notifications. MessageParameters holds lower-case parameter
 * names, and Reactions holds command codes. Events also turns numeric VertXUtils.ReturnCodes
 * results into event strings: GetOperationFailedAction builds a static dictionary on its first
 * call, then looks codes up in it and falls back by sign when a code has no entry. The members are
 * const strings, so their values are compiled into every place that references them, and any
 * comparison or message sees the string values, not the field names.
 */
using System;
using JaldeRen;
using DRAREREX.Misc;
using System.Collections.Generic;

namespace Lorroto.Intellect {
	/// <summary>
	/// Groups the event code strings and the lookup from return codes to them. Every member is
	/// const or static, so nothing here needs an instance.
	/// </summary>
	internal class Events 
    { 
        // ---->>> RESPONSE EVENTS     
        internal const String UNKNOWN_EVENT             = "UNKNOWN_EVENT";
        
        //-------->>> DEVICE EVENT
        internal const String CARD_DETECTED             = "CARD_DETECTED";
        
        //-------->>> VERTX EVENTS
        internal const String VERTX_NOT_FOUND           = "VERTX_NOT_FOUND";
        /// <summary>
        /// The value drops the underscores the field name has, so code matching the literal text
        /// must use CARDNOTFOUND, not CARD_NOT_FOUND.
        /// </summary>
        internal const String CARD_NOT_FOUND            = "CARDNOTFOUND";
        internal const String CARD_NUMBER_FOUND         = "CARD_NUMBER_FOUN";  // not want to rename (internal proto. consts)
        internal const String CARD_DELETED              = "CARD_DELETED";
        internal const String PAP_DENY_ACCESS           = "PAP_DENY_ACCESS";
        internal const String PAP_GRANT_ACCESS          = "PAP_GRANT_ACCESS";
        internal const String WRONG_PIN                 = "WRONG_PIN";
        internal const String TIMED_APB_VIOLATION       = "TIMED_APB_VIOLAT"; // internal proto. consts
        internal const String REAL_APB_VIOLATION        = "REAL_APB_VIOLAT";  // internal proto. consts
        internal const String REAL_APB_VIOLATION_EXIT   = "REAL_APB_VIOL_EX";  // internal proto. consts
        /// <summary>
        /// Entry and exit variants are worded differently in their values (AREA_VIOLATION versus
        /// AREA_VIOL_EXIT, REAL_APB_VIOLAT versus REAL_APB_VIOL_EX), so an exit value is not the
        /// entry value plus a suffix.
        /// </summary>
        internal const String AREA_VIOLATION            = "AREA_VIOLATION";   
        internal const String AREA_VIOLATION_EXIT       = "AREA_VIOL_EXIT";
        /// <summary>
        /// The value is abbreviated to DOORGRP_NOTCONF; it must stay character for character,
        /// because const values are inlined into each place that uses them.
        /// </summary>
        internal const String DOORGROUP_NOT_CONFIGURED  = "DOORGRP_NOTCONF";
        

        // PAP_DENY_ACCESS reasons 
        internal const String UNKNOWN_READER            = "UNKNOWN_READER";
        /// <summary>
        /// Shares the value GRANT_ACCESS with Reactions.GRANT_ACCESS, so a check on the string
        /// alone cannot tell whether it came from Events or Reactions.
        /// </summary>
        internal const String GRANT_ACCESS              = "GRANT_ACCESS";
        /// <summary>
        /// Sixteen characters long, the same length as other shortened values here such as
        /// DNLD_INTERF_EEPR and UPLOAD_ALL_MSG_C; keep shortened values exactly as written.
        /// </summary>
        internal const String GRANT_ACCESS_EXTENDED     = "GRANT_ACCESS_EXT";
        internal const String NO_DOOR_ACCESS            = "NO_DOOR_ACCESS";
        internal const String DOOR_SCHEDULE             = "DOOR_SCHEDULE";
        internal const String NOT_ACTIVE                = "NOT_ACTIVE";
        /// <summary>
        /// These values drop the underscore after IN and OUT (INSCHEDULE_ELEV, OUTSCHEDULE_ELEV),
        /// unlike the field names.
        /// </summary>
        internal const String IN_SCHEDULE_ELEVATOR      = "INSCHEDULE_ELEV";
        internal const String OUT_SCHEDULE_ELEVATOR     = "OUTSCHEDULE_ELEV";


        /// <summary>
        /// Starts a run of values with no sub-heading, and their values are shortened independently
        /// of the names, e.g. RESET_CARDHOLDER_STATUS holds RESET_CARDH_STAT.
        /// </summary>
        internal const String HOST_LOOKUP               = "HOST_LOOKUP";
        internal const String CARD_UPDATED              = "CARD_UPDATED";
        internal const String RESET_CARDHOLDER_STATUS   = "RESET_CARDH_STAT";
        /// <summary>
        /// Unlike its neighbours this is static rather than const, so it is read at run time
        /// instead of being inlined, can be reassigned, and cannot be used as a switch case label.
        /// </summary>
        internal static String TIMER_EXCEEDED           = "TIMER_EXCEEDED";
        internal const String DOWNLOAD_INTERFACE_EEPROM = "DNLD_INTERF_EEPR";
        internal const String DOWNLOAD_INTERFACE_PROGRAM= "DNLD_INTERF_PROG";
        internal const String INTERFACE_STATUS          = "INTERFACE_STATUS";
        internal const String INTERFACE_EVENT_MESSAGE   = "INTERF_EV_MSG";
        internal const String INTERFACE_FUNCTION_EXECUTED= "INTERF_FUNC_EXEC";
        internal const String LOCAL_EVENT_MESSAGE       = "LOCAL_EVENT_MSG";
        internal const String LOCAL_FUNCTION_EXECUTED   = "LOCAL_FUNC_EXEC";
        internal const String A2D_LIMITS_CHANGED        = "A2D_LIMS_CHANGED";
        internal const String DEBOUNCE_ITERATIONS_CHANGED="DEB_ITER_CHANGED";
        internal const String EEPROM_VALUES_CHANGED     = "EEPROM_VALUES_CH";
        internal const String EEPROM_VALUES_CHANGE_FAILED="EEPROM_CHNG_FAIL";
        internal const String POLL_DELAY_CHANGED        = "POLLDELAY_CHANGE";
        internal const String TIMER_CHANGED             = "TIMER_CHANGED";
        internal const String MESSAGE_ID_COUNTER_ROLLOVER="MSGID_CNTR_ROLL";

        /// <summary>
        /// The four upload values differ only in ALL or CUR and a final C or P, so a prefix test on
        /// UPLOAD_CUR_MSG matches three values: UPLOAD_CUR_MSG_C, UPLOAD_CUR_MSG_P and
        /// UPLOAD_CUR_MSGS.
        /// </summary>
        internal const String UPLOAD_ALL_MESSAGES_BY_CLASS_CODE = "UPLOAD_ALL_MSG_C";
        internal const String UPLOAD_ALL_MESSAGES_BY_PRIORITY = "UPLOAD_ALL_MSG_P";
        internal const String UPLOAD_CUR_MESSAGES_BY_CLASS_CODE = "UPLOAD_CUR_MSG_C";
        internal const String UPLOAD_CUR_MESSAGES_BY_PRIORITY = "UPLOAD_CUR_MSG_P";
        internal const String UPLOAD_CUR_MESSAGES       = "UPLOAD_CUR_MSGS";
        internal const String UPLOAD_MESSAGES_BY_ID     = "UPLOAD_MSGS_ID";
        internal const String UPLOAD_ENTIRE_EVENT_LOG   = "UPLOAD_EVNT_LOG";
        /// <summary>
        /// Equal in value to Reactions.RESTART_TASK; the per-task values that follow use the
        /// two-letter prefix RS_ instead.
        /// </summary>
        internal const String RESTART_TASK              = "RESTART_TASK";
        /// <summary>
        /// The restart (RS_), stop (SP_) and start (ST_) groups each list the same 13 task suffixes
        /// in the same order; a task added to one group has no counterpart in the others unless it
        /// is added there too.
        /// </summary>
        internal const String RESTART_ACCESS_TASK       = "RS_ACCESS";
        internal const String RESTART_ALL_TASKS         = "RS_ALL";
        internal const String RESTART_COMM_TASK         = "RS_COMM";

        internal const String RESTART_EVENT_LOGGER_TASK = "RS_EVENT_LOGGER";
        internal const String RESTART_IDENT_TASK        = "RS_IDENT";
        internal const String RESTART_IO_LINKER_TASK    = "RS_IO_LINKER";
        internal const String RESTART_LOCAL_IO_TASK     = "RS_LOCAL_IO";
        internal const String RESTART_MONITOR_TASK      = "RS_MONITOR";
        internal const String RESTART_P2P_RECEIVER_TASK = "RS_P2P_RECEIVER";
        /// <summary>
        /// P2P_SENDES is spelled this way in all three task groups, and matching code needs that
        /// exact spelling.
        /// </summary>
        internal const String RESTART_P2P_SENDES_TASK   = "RS_P2P_SENDES";
        internal const String RESTART_POST_ACC_PROC_TASK= "RS_POST_ACC_PROC";
        internal const String RESTART_RS485_TASK        = "RS_RS485";
        internal const String RESTART_SMARTCARD_COMM_TASK="RS_SMARTCARD_COM";
        /// <summary>
        /// STOP_TASK, like RESTART_TASK and START_TASK, spells its verb out in full, while the
        /// per-task values use only two letters.
        /// </summary>
        internal const String STOP_TASK                 = "STOP_TASK";
        internal const String STOP_ACCESS_TASK          = "SP_ACCESS";
        internal const String STOP_ALL_TASKS            = "SP_ALL";
        internal const String STOP_COMM_TASK            = "SP_COMM";
        internal const String STOP_EVENT_LOGGER_TASK    = "SP_EVENT_LOGGER";
        internal const String STOP_IDENT_TASK           = "SP_IDENT";
        internal const String STOP_IO_LINKER_TASK       = "SP_IO_LINKER";
        internal const String STOP_LOCAL_IO_TASK        = "SP_LOCAL_IO";
        internal const String STOP_MONITOR_TASK         = "SP_MONITOR";
        internal const String STOP_P2P_RECEIVER_TASK    = "SP_P2P_RECEIVER";
        internal const String STOP_P2P_SENDES_TASK      = "SP_P2P_SENDES";
        internal const String STOP_POST_ACC_PROC_TASK   = "SP_POST_ACC_PROC";
        internal const String STOP_RS485_TASK           = "SP_RS485";
        internal const String STOP_SMARTCARD_COMM_TASK  = "SP_SMARTCARD_COM";
        internal const String DATABASE_CHANGEOVER       = "DATABASE_CHANGEO";
        internal const String COMMAND_MODE              = "COMMAND_MODE";
        internal const String SERIAL_COMMAND_EXECUTED   = "SER_COMMAND_EXEC";
        /// <summary>
        /// The value INV_HOST_CNTR is much shorter than the field name; search for the value, not
        /// the name, when tracing it through messages.
        /// </summary>
        internal const String INVALID_HOST_CALLED_CONTROLLER = "INV_HOST_CNTR";
        /// <summary>
        /// Same value as Reactions.SET_TIME, so the event and the reaction are the same string.
        /// </summary>
        internal const String SET_TIME                  = "SET_TIME";
        internal const String SET_TIME_ZONE             = "SET_TIME_ZONE";
        internal const String START_TASK                = "START_TASK";
        internal const String START_ACCESS_TASK         = "ST_ACCESS";
        internal const String START_ALL_TASKS           = "ST_ALL";
        internal const String START_COMM_TASK           = "ST_COMM";
        internal const String START_EVENT_LOGGER_TASK   = "ST_EVENT_LOGGER";
        internal const String START_IDENT_TASK          = "ST_IDENT";
        internal const String START_IO_LINKER_TASK      = "ST_IO_LINKER";
        internal const String START_LOCAL_IO_TASK       = "ST_LOCAL_IO";
        internal const String START_MONITOR_TASK        = "ST_MONITOR";
        internal const String START_P2P_RECEIVER_TASK   = "ST_P2P_RECEIVER";
        internal const String START_P2P_SENDES_TASK     = "ST_P2P_SENDES";
        internal const String START_POST_ACC_PROC_TASK  = "ST_POST_ACC_PROC";
        internal const String START_RS485_TASK          = "ST_RS485";
        internal const String START_SMARTCARD_COMM_TASK = "ST_SMARTCARD_COM";
        internal const String VISITOR_MESSAGE           = "VISITOR_MESSAGE";
        /// <summary>
        /// Each value from here to SUCCESS is a target in initReturnCodes, and UNKNOWN_ERROR is the
        /// fallback there. The field names in this run match their values, cut to the same sixteen
        /// characters (BAD_COMMUNICATIO). GetOperationFailedAction can return this and SUCCESS, so
        /// its results are not only failures.
        /// </summary>
        internal const String ALL_MSGS_READ             = "ALL_MSGS_READ";
        internal const String BAD_COMMUNICATIO          = "BAD_COMMUNICATIO";
        internal const String CONN_REFUSED              = "CONN_REFUSED";
        internal const String CONN_RESET_BY_PE          = "CONN_RESET_BY_PE";
        internal const String CONTROLLER_NOT_C          = "CONTROLLER_NOT_C";
        internal const String CONTROLLER_NOT_V          = "CONTROLLER_NOT_V";
        internal const String ENCRYPT_DLL_ERR           = "ENCRYPT_DLL_ERR";
        internal const String ENTRY_NOT_FOUND           = "ENTRY_NOT_FOUND";
        internal const String ERROR_LOG_NO_ERR          = "ERROR_LOG_NO_ERR";
        internal const String ERROR_SEND_MSG_T          = "ERROR_SEND_MSG_T";
        internal const String FAIL_CREAT_W_THR          = "FAIL_CREAT_W_THR";
        internal const String FILE_ERROR_ON_HO          = "FILE_ERROR_ON_HO";
        internal const String FILE_ERROR_CONTR          = "FILE_ERROR_CONTR";
        internal const String GENERAL_FAILURE           = "GENERAL_FAILURE";
        internal const String INVALID_ARRAY_SI          = "INVALID_ARRAY_SI";
        internal const String INVALID_HEAD_SIZ          = "INVALID_HEAD_SIZ";
        internal const String INVALID_HEADER            = "INVALID_HEADER";
        internal const String INVALID_MSG_CODE          = "INVALID_MSG_CODE";
        internal const String INVALID_MSG               = "INVALID_MSG";
        internal const String INVALID_PARAMETE          = "INVALID_PARAMETE";
        internal const String QUEUE_EMPTY               = "QUEUE_EMPTY";
        internal const String SUCCESS                   = "SUCCESS";
        internal const String UNKNOWN_ERROR             = "UNKNOWN_ERROR";
        internal const String STATE_CONNECTED           = "STATE_CONNECTED";
        internal const String STATE_DISCONNECT          = "STATE_DISCONNECT";
        internal const String INTERF_EEPR_FAIL          = "INTERF_EEPR_FAIL";
        /// <summary>
        /// CONFIG_READ_END and CONFIG_WRITE_END bracket a run of WRITE_ and READ_ values named
        /// after configuration tables. Not every WRITE_ value has a READ_ partner (WRITE_HOLIDAYS
        /// has none), so don't assume pairs.
        /// </summary>
        internal const String CONFIG_READ_END           = "CONFIG_READ_END";
        internal const String WRITE_HOLIDAYS            = "WRITE_HOLIDAYS";
        internal const String WRITE_SCHEDULES           = "WRITE_SCHEDULES";
        internal const String WRITE_DOORGROUPS          = "WRITE_DOORGROUPS";
        internal const String WRITE_ACC_LEVELS          = "WRITE_ACC_LEVELS";
        internal const String GENERATE_CARDDB           = "GENERATE_CARDDB";
        internal const String WRITE_IDENTDB             = "WRITE_IDENTDB";
        internal const String WRITE_ACCESSDB            = "WRITE_ACCESSDB";
        internal const String WRITE_FORMATS             = "WRITE_FORMATS";
        internal const String WRITE_CARDSETS            = "WRITE_CARDSETS";
        internal const String WRITE_ELEVATORS           = "WRITE_ELEVATORS";
        internal const String READ_ELEVATORS            = "READ_ELEVATORS";
        internal const String WRITE_IORULES             = "WRITE_IORULES";
        internal const String READ_IORULES              = "READ_IORULES";
        /// <summary>
        /// The value WRITE_OUTGROUS is spelled exactly as shown, and matching code must use the
        /// same letters.
        /// </summary>
        internal const String WRITE_OUTGROUS            = "WRITE_OUTGROUS";
        internal const String WRITE_EVENTMSGS           = "WRITE_EVENTMSGS";
        internal const String READ_EVENTMSGS            = "READ_EVENTMSGS";
        internal const String WRITE_HOSTPCS              = "WRITE_HOSTPCS";
        internal const String READ_HOSTPCS               = "READ_HOSTPCS";
        internal const String WRITE_KEYPADS             = "WRITE_KEYPADS";
        internal const String READ_KEYPADS              = "READ_KEYPADS";
        internal const String WRITE_READERS             = "WRITE_READERS";
        internal const String WRITE_PINREADERS          = "WRITE_PINREADERS";
        internal const String READ_READERS              = "READ_READERS";
        internal const String READ_PINREADERS           = "READ_PINREADERS";
        internal const String WRITE_DOORS               = "WRITE_DOORS";
        internal const String READ_DOORS                = "READ_DOORS";
        internal const String WRITE_MSGPRIORIT          = "WRITE_MSGPRIORIT";
        internal const String READ_MSGPRIORIT           = "READ_MSGPRIORIT";
        internal const String WRITE_EEPROM              = "WRITE_EEPROM";
        internal const String READ_EEPROM               = "READ_EEPROM";
        internal const String WRITE_EVLOG               = "WRITE_EVLOG";
        internal const String READ_EVLOG                = "READ_EVLOG";
        internal const String WRITE_HOST                = "WRITE_HOST";
        internal const String READ_HOST                 = "READ_HOST";
        internal const String WRITE_INTERFACE           = "WRITE_INTERFACE";
        internal const String READ_INTERFACE            = "READ_INTERFACE";
        internal const String WRITE_HEREIAM             = "WRITE_HEREIAM";
        internal const String READ_HEREIAM              = "READ_HEREIAM";
        internal const String READ_NETWORK              = "READ_NETWORK";
        internal const String CONFIG_WRITE_END          = "CONFIG_WRITE_END";
        /// <summary>
        /// There is a CONFIG_READ_FAIL but no write counterpart among these constants.
        /// </summary>
        internal const String CONFIG_READ_FAIL          = "CONFIG_READ_FAIL";
        internal const String CLEAR_CACHE               = "CLEAR_CACHE";
        internal const String SEND_ACCESS_DATA          = "SEND_ACCESS_DATA";
        /// <summary>
        /// Power and tamper states come in fours: the input and its _SW variant, each with an _OFF
        /// form, e.g. STATE_AC, STATE_AC_OFF, STATE_AC_SW, STATE_AC_SW_OFF.
        /// </summary>
        internal const String STATE_AC                  = "STATE_AC";
        internal const String STATE_AC_OFF              = "STATE_AC_OFF";
        internal const String STATE_AC_SW               = "STATE_AC_SW";
        internal const String STATE_AC_SW_OFF           = "STATE_AC_SW_OFF";
        internal const String STATE_BATTERY             = "STATE_BATTERY";
        internal const String STATE_BATTERY_OFF         = "STATE_BATTERY_OFF";
        /// <summary>
        /// The field names abbreviate to BAT and TAMP, but the values spell STATE_BATTERY_SW and
        /// STATE_TAMPER_SW in full, and their _OFF values run to twenty and nineteen characters.
        /// </summary>
        internal const String STATE_BAT_SW              = "STATE_BATTERY_SW";
        internal const String STATE_BAT_SW_OFF          = "STATE_BATTERY_SW_OFF";
        internal const String STATE_TAMPER              = "STATE_TAMPER";
        internal const String STATE_TAMPER_OFF          = "STATE_TAMPER_OFF";
        internal const String STATE_TAMP_SW             = "STATE_TAMPER_SW";
        internal const String STATE_TAMP_SW_OFF         = "STATE_TAMPER_SW_OFF";
        /// <summary>
        /// Split on the pipe, this value gives STATE, _TAMPER, _AC, _BATTERY, _SW and _OFF, the
        /// fragments the state values above are joined from, e.g. STATE + _BATTERY + _SW + _OFF =
        /// STATE_BATTERY_SW_OFF.
        /// </summary>
        internal const String STATE_GENERATE_STRING     = "STATE|_TAMPER|_AC|_BATTERY|_SW|_OFF";
        /// <summary>
        /// Tamper, AC and battery each get a not-reported value plus suppression and action pairs.
        /// Reactions has similarly named strings (SUPPRESS_TAMPER, DISABLE_TAMPER) whose values
        /// differ from these.
        /// </summary>
        internal const String NO_TAMPER_REPORTED        = "NO_TAM_REPORTED";
        internal const String NO_BATTERY_REPORTED       = "NO_BAT_REPORTED";
        internal const String NO_AC_REPORTED            = "NO_AC_REPORTED";
        internal const String TAMPER_SUPPRESS_OFF       = "TAM_SUPPRESS_OFF";
        internal const String TAMPER_SUPPRESS_ON        = "TAM_SUPPRESS_ON";
        internal const String AC_SUPPRESS_OFF           = "AC_SUPPRESS_OFF";
        internal const String AC_SUPPRESS_ON            = "AC_SUPPRESS_ON";
        internal const String BATTERY_SUPPRESS_OFF      = "BAT_SUPPRESS_OFF";
        internal const String BATTERY_SUPPRESS_ON       = "BAT_SUPPRESS_ON";
        internal const String TAMPER_ACTION_DISABLED    = "TAM_ACTION_DIS";
        internal const String TAMPER_ACTION_ENABLED     = "TAM_ACTION_ENA";
        internal const String AC_ACTION_DISABLED        = "AC_ACTION_DIS";
        internal const String AC_ACTION_ENABLED         = "AC_ACTION_ENA";
        internal const String BATTERY_ACTION_DISABLED   = "BAT_ACTION_DIS";
        internal const String BATTERY_ACTION_ENABLED    = "BAT_ACTION_ENA";
        /// <summary>
        /// Forced and held follow the same on/off plus enable/disable layout, but their values are
        /// cut differently: STATE_FORCED_ENA versus STATE_HELD_ENABL.
        /// </summary>
        internal const String STATE_FORCED              = "STATE_FORCED";
        internal const String STATE_FORCED_OFF          = "STATE_FORCED_OFF";
        internal const String STATE_FORCED_ENABLE       = "STATE_FORCED_ENA";
        internal const String STATE_FORCED_DISABLE      = "STATE_FORCED_DIS";
        internal const String STATE_HELD                = "STATE_HELD";
        internal const String STATE_HELD_OFF            = "STATE_HELD_OFF";
        /// <summary>
        /// REX and switch states use the four-way pattern of the power states; STATE_SWITCH_SW_OFF
        /// runs to nineteen characters, while STATE_REX_SW_OFF is sixteen.
        /// </summary>
        internal const String STATE_REX                 = "STATE_REX";
        internal const String STATE_HELD_ENABLE         = "STATE_HELD_ENABL";
        internal const String STATE_HELD_DISABLED       = "STATE_HELD_DISAB";
        internal const String STATE_REX_OFF             = "STATE_REX_OFF";
        internal const String STATE_REX_SW              = "STATE_REX_SW";
        internal const String STATE_REX_SW_OFF          = "STATE_REX_SW_OFF";
        internal const String STATE_SWITCH_SW           = "STATE_SWITCH_SW";
        internal const String STATE_SWITCH              = "STATE_SWITCH";
        internal const String STATE_SWITCH_OFF          = "STATE_SWITCH_OFF";
        internal const String STATE_SWITCH_SW_OFF       = "STATE_SWITCH_SW_OFF";
        internal const String STATE_DISABLED            = "STATE_DISABLED";
        internal const String STATE_ENABLED             = "STATE_ENABLED";
        internal const String STATE_TEMPORARY_DISABLED  = "STATE_TEMP_DISAB";
        internal const String STATE_OFF                 = "STATE_OFF";
        internal const String STATE_TEMPORARY_ON        = "STATE_TEMP_ON";
        internal const String STATE_ON                  = "STATE_ON";
        internal const String STATE_UNKNOWN             = "STATE_UNKNOWN";
        internal const String STATE_ALIVE               = "STATE_ALIVE";
        internal const String STATE_CARD                = "STATE_CARD";
        internal const String STATE_NORMAL              = "STATE_NORMAL";
        internal const String STATE_PARITY              = "STATE_PARITY";
        /// <summary>
        /// RESET is a bare word with no STATE_ prefix, unlike the values around it.
        /// </summary>
        internal const String RESET                     = "RESET";
        internal const String STATE_ALARM               = "STATE_ALARM";
        internal const String STATE_OFF_NORMAL          = "STATE_OFF_NORMAL";
        internal const String INPUT_ACTION_DISABLED     = "INPUT_ACTION_DIS";
        internal const String INPUT_ACTION_ENABLED      = "INPUT_ACTION_ENA";
        /// <summary>
        /// These field names carry a STATE_ prefix that their values lack: STATE_BEEPER_ON holds
        /// BEEPER_ON.
        /// </summary>
        internal const String STATE_BEEPER_ON           = "BEEPER_ON";
        internal const String STATE_BEEPER_OFF          = "BEEPER_OFF";
        internal const String STATE_GREEN_LED_ON        = "GREEN_LED_ON";
        internal const String STATE_GREEN_LED_OFF       = "GREEN_LED_OFF";
        internal const String STATE_RED_LED_ON          = "RED_LED_ON";
        internal const String STATE_RED_LED_OFF         = "RED_LED_OFF";
        internal const String READER_DATA_HOLD_LINE     = "RDR_DATA_HOLD";
        internal const String READER_DATA_RELEASED      = "RDR_DATA_RELS";
        /// <summary>
        /// AM_NORM and AM_EXTENDED differ from Reactions.ACCESS_MODE_NORM and ACCESS_MODE_EXT, so
        /// the event and the reaction named for the same access mode are different strings.
        /// </summary>
        internal const String DOOR_ACCESS_MODE_NORMAL   = "AM_NORM";
        internal const String DOOR_ACCESS_MODE_EXTENDED = "AM_EXTENDED";
        internal const String DOOR_INIT_GRANT_ACCESS_SM = "INIT_GRANTASM";
        internal const String DOOR_INIT_DENY_ACCESS_SM  = "INIT_DENYASM";
        /// <summary>
        /// The value PIN_REQ_FLASH contains a FLASH word that the field name does not.
        /// </summary>
        internal const String READER_PIN_REQUEST        = "PIN_REQ_FLASH";


		
		/// <summary>
		/// Stays null until the first GetOperationFailedAction call. Only initReturnCodes writes
		/// it, and only while it is null.
		/// </summary>
		private static Dictionary<int, String> _returnCodesDictionary;
		/// <summary>
		/// Makes 22 assignments, one per listed VertXUtils.ReturnCodes member, each to one of the
		/// event strings above.
		/// </summary>
		private static void initReturnCodes() {
            // Each call creates a fresh dictionary and drops any earlier one, but its only caller
            // runs it only while the field is null.
            _returnCodesDictionary = new Dictionary<int,String>();
            // Uses indexer assignment, not Add: if two ReturnCodes members share a number, the
            // later line overwrites the earlier mapping instead of throwing.
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_SUCCESS] = Lorroto.Intellect.Events.SUCCESS;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_CONN_RESET_BY_PEER] = Lorroto.Intellect.Events.CONN_RESET_BY_PE;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_CONN_REFUSED] = Lorroto.Intellect.Events.CONN_REFUSED;			
            // From here on the short names are used; inside Events they resolve to the same
            // constants as the fully qualified names above.
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_GENERAL_FAILURE ] = GENERAL_FAILURE;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_INVALID_PARAMETER ] = INVALID_PARAMETE;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_CONTROLLER_NOT_CONNECTED ] = CONTROLLER_NOT_C;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_CONTROLLER_NOT_VALID ] = CONTROLLER_NOT_V;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_INVALID_ARRAY_SIZE ] = INVALID_ARRAY_SI;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_FILE_ERROR_ON_HOST ] =  FILE_ERROR_ON_HO;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_ALL_MSGS_READ ] =  ALL_MSGS_READ;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_QUEUE_EMPTY ] =  QUEUE_EMPTY;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_INVALID_MESSAGE_CODE ] =  INVALID_MSG_CODE;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_INVALID_MESSAGE ] =  INVALID_MSG;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_ERROR_LOG_CONTAINS_NO_ERRORS ] =  ERROR_LOG_NO_ERR;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_FAILURE_CREATING_WORKER_THREAD ] =  FAIL_CREAT_W_THR;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_FILE_ERROR_ON_CONTROLLER ] =  FILE_ERROR_CONTR;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_ERROR_SENDING_MESSAGE_TO_THREAD ] =  ERROR_SEND_MSG_T;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_ENTRY_NOT_FOUND ] =  ENTRY_NOT_FOUND;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_ENCRYPTION_DLL_ERROR ] =  ENCRYPT_DLL_ERR;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_INVALID_HEADER_SIZE ] =  INVALID_HEAD_SIZ;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_INVALID_HEADER ] =  INVALID_HEADER;
            _returnCodesDictionary[ VertXUtils.ReturnCodes.RC_BAD_COMMUNICATION ] =  BAD_COMMUNICATIO;
		}

		/// <summary>
		/// Returns the event string for a numeric operation result through the table. Despite the
		/// name, it returns SUCCESS for RC_SUCCESS and for any unmapped non-negative value.
		/// </summary>
		internal static String GetOperationFailedAction(int operationResult) {
			// Lazy start: the table is built on the first call and reused on every later one.
			if (_returnCodesDictionary == null) {
				initReturnCodes();
			}
			// A missing key makes the Dictionary indexer throw KeyNotFoundException; the catch
			// turns that into a default based on the sign instead of letting it escape.
			try {
				return _returnCodesDictionary[operationResult];
			} catch (KeyNotFoundException )
			{
				// Unmapped codes fall back by sign: if 42 has no entry the result is SUCCESS,
				// while an unmapped -42 gives UNKNOWN_ERROR. Zero counts as non-negative.
				if (operationResult >= 0) {
					return Lorroto.Intellect.Events.SUCCESS;
				} else {
					return Lorroto.Intellect.Events.UNKNOWN_ERROR;
				}
			}
		}
		
	}

	/// <summary>
	/// Lower-case snake-case parameter names, unlike the upper-case codes elsewhere in this file.
	/// USER_UNIQUE_ID holds unique_id, without the user word.
	/// </summary>
	internal class MessageParameters
	{
		internal const String MAC		= "mac";
		internal const String DYNAMIC	= "dynamic";
		internal const String CARD		= "card";
		internal const String PIN		= "pin";
		internal const String FACILITY_CODE = "facility_code";
		internal const String USER_UNIQUE_ID = "unique_id";
		internal const String ESCORT_UNIQUE_ID = "escort_unique_id";
		internal const String NOTE = "note";
		internal const String IO_EVENT_NUM	= "io_event_num";
		internal const String VALUE_LOGICAL = "value_logical";
	}

	/// <summary>
	/// Command strings. Several reuse values from Events (GRANT_ACCESS, SET_TIME, RESTART_TASK), so
	/// the same text can stand for an event or a reaction.
	/// </summary>
	internal class Reactions
	{
		internal const String ENABLE_HA 		="ENABLE_HA"; // enable HID alarm
		internal const String DISABLE_HA 		= "DISABLE_HA"; // disable alarm
		/// <summary>
		/// Held and forced alarm values are cut to sixteen characters, e.g. DISAB_FORCED_ALA and
		/// ENABL_HELD_ALARM.
		/// </summary>
		internal const String DISAB_HELD_ALARM 	= "DISAB_HELD_ALARM";
		internal const String ENABL_HELD_ALARM 	= "ENABL_HELD_ALARM";
		internal const String DISAB_FORCED_ALA 	= "DISAB_FORCED_ALA";
		internal const String ENABL_FORCED_ALA 	= "ENABL_FORCED_ALA";

		internal const String TURN_BEEPER_ON	= "TURN_BEEPER_ON";
		internal const String TURN_BEEPER_OFF	= "TURN_BEEPER_OFF";
		internal const String TURN_ON			= "TURN_ON";
		internal const String TURN_OFF			= "TURN_OFF";
		internal const String TIMED_ON			= "TIMED_ON";
		internal const String TEMP_DISABLE		= "TEMP_DISABLE"; // Temporary disable relay(duration parameter set to =0 to permanently disable the relay)
		internal const String DISABLE			= "DISABLE_RELAY"; // Permanently disable relay
		internal const String ENABLE			= "ENABLE_RELAY";
		/// <summary>
		/// DISABLE_RELAY and ENABLE_RELAY are aliases holding the same values as DISABLE and
		/// ENABLE, so either name yields DISABLE_RELAY or ENABLE_RELAY.
		/// </summary>
		internal const String DISABLE_RELAY	= DISABLE;
		internal const String ENABLE_RELAY	= ENABLE;

		/// <summary>
		/// Per-input suppress and enable values can exceed sixteen characters (SUPPRESS_AC_FAIL_OFF
		/// has twenty) and are worded differently from Events, which uses TAM_SUPPRESS_ON.
		/// </summary>
		internal const String SUPPRESS_TAMPER		= "SUPPRESS_TAMPER";
		internal const String SUPPRESS_TAMPER_OFF	= "SUPPRESS_TAMPER_OFF";
		internal const String SUPPRESS_AC_FAIL		= "SUPPRESS_AC_FAIL";
		internal const String SUPPRESS_AC_FAIL_OFF	= "SUPPRESS_AC_FAIL_OFF";
		internal const String SUPPRESS_BATTERY		= "SUPPRESS_BATTERY";
		internal const String SUPPRESS_BATTERY_OFF	= "SUPPRESS_BATTERY_OFF";
		internal const String ENABLE_TAMPER			= "ENABLE_TAMPER";
		internal const String DISABLE_TAMPER		= "DISABLE_TAMPER";
		internal const String ENABLE_AC_FAIL		= "ENABLE_AC_FAIL";
		internal const String DISABLE_AC_FAIL		= "DISABLE_AC_FAIL";
		internal const String ENABLE_BATTERY		= "ENABLE_BATTERY";
		internal const String DISABLE_BATTERY		= "DISABLE_BATTERY";

		/// <summary>
		/// These are generic forms with no input name. SUPPRESS is a prefix of SUPPRESS_TAMPER and
		/// the other suppress values above, so a prefix or contains test on SUPPRESS matches all of
		/// them.
		/// </summary>
		internal const String SUPPRESS		= "SUPPRESS";
		internal const String SUPPRESS_OFF	= "SUPPRESS_OFF";
		internal const String ENABLE_ACTION	= "ENABLE_ACTION";
		internal const String DISABLE_ACTION= "DISABLE_ACTION";

		internal const String GRANT_ACCESS	= "GRANT_ACCESS";
		internal const String DENY_ACCESS	= "DENY_ACCESS";
		internal const String ACCESS_MODE_NORM	= "ACCESS_MODE_NORM";
		internal const String ACCESS_MODE_EXT	= "ACCESS_MODE_EXT";

		internal const String READ_CFG	= "READ_CFG";
		internal const String WRITE_SCM	= "WRITE_SCM";
		
		internal const String ACCESS_DATA = "ACCESS_DATA";
		internal const String WRITE_CONFIG = "WRITE_CONFIG";
		internal const String SET_TIME = "SET_TIME";
		internal const String GET_STATUS = "GET_STATUS";
		
		internal const String RESTART_TASK = "RESTART_TASK";

		internal const String RESET_COMM = "RESET_COMM";
	}
}
