/*
 * Holds only compile-time constants, grouped into internal classes: bit positions and function
 * codes for three controller variants (V100, V200, V300), string keys and two-part key formats for
 * controller configuration parameters, separator characters, task and restart codes, and integer
 * return codes. No type has methods or state. C# inlines const values at each use, so a changed
 * value only takes effect in code that is recompiled. Nothing in the file forces an order of use.
 * The caller picks the variant class that matches the device, because the same name can carry a
 * different number in each class.
 */
using System.Linq;
using System.Net.Sockets;

namespace Lorroto.VertXUtils
{
    /// <summary>
    /// Status bit indexes and output function codes for the V100 variant. Most status bits come in
    /// pairs: an even index for the state, then the next odd index for its alarm. Examples are the
    /// door 1 REX switch (8 and 9) and the tamper switch (18 and 19). Used as a shift count, the
    /// highest bit here (27) gives 1 &lt;&lt; 27 = 134217728, which still fits in a signed 32-bit
    /// int.
    /// </summary>
    class V100Consts
    {


        /// <summary>
        /// V100 puts reset and degraded mode at the lowest two bits, 0 and 1. V200 and V300 put
        /// them at 6 and 7.
        /// </summary>
        internal const int RESET_BIT_STATUS_BIT = 0;
        internal const int DEGRADED_MODE_STATUS_BIT = 1;

        /// <summary>
        /// Reader 2 takes the lower index of each reader pair (parity 2/3, alive 4/5, card 6/7).
        /// Code that works out a bit from a reader number cannot assume reader 1 comes first.
        /// </summary>
        internal const int READER2_PARITY_FAILURE_STATUS_BIT = 2;
        internal const int READER1_PARITY_FAILURE_STATUS_BIT = 3;

        internal const int READER2_I_AM_ALIVE_FAILURE_STATUS_BIT = 4;
        internal const int READER1_I_AM_ALIVE_FAILURE_STATUS_BIT = 5;

        internal const int READER2_CARD_STATUS_BIT = 6;
        internal const int READER1_CARD_STATUS_BIT = 7;

        /// <summary>
        /// Door 1 takes the lower pair and door 2 the higher one: REX switches use bits 8 to 11 and
        /// door switches use bits 12 to 15. In each pair the state bit comes first, then its alarm
        /// bit.
        /// </summary>
        internal const int DOOR1_REX_SWITCH_STATUS_BIT = 8; //lookup
        internal const int DOOR1_REX_SWITCH_ALARM_STATUS_BIT = 9; //lookup

        internal const int DOOR2_REX_SWITCH_STATUS_BIT = 10; //lookup
        internal const int DOOR2_REX_SWITCH_ALARM_STATUS_BIT = 11; //lookup

        internal const int DOOR1_DOOR_SWITCH_STATUS_BIT = 12; //lookup
        internal const int DOOR1_DOOR_SWITCH_ALARM_STATUS_BIT = 13; //lookup

        internal const int DOOR2_DOOR_SWITCH_STATUS_BIT = 14; //lookup
        internal const int DOOR2_DOOR_SWITCH_ALARM_STATUS_BIT = 15; //lookup

        /// <summary>
        /// Tamper, AC failure and battery follow the same state-then-alarm pairing, at 18/19, 20/21
        /// and 22/23.
        /// </summary>
        internal const int TAMPER_SWITCH_STATUS_BIT = 18; //lookup
        internal const int TAMPER_SWITCH_ALARM_STATUS_BIT = 19; //lookup

        internal const int AC_FAILURE_STATUS_BIT = 20; //lookup
        internal const int AC_FAILURE_ALARM_STATUS_BIT = 21; //lookup

        internal const int BATTERY_SWITCH_STATUS_BIT = 22; //lookup
        internal const int BATTERY_SWITCH_ALARM_STATUS_BIT = 23; //lookup

        /// <summary>
        /// Held and forced alarms are single alarm bits with no separate state bit. Door 1 uses 24
        /// and 25; door 2 uses 26 and 27.
        /// </summary>
        internal const int DOOR1_DOOR_HELD_ALARM_STATUS_BIT = 24;
        internal const int DOOR1_DOOR_FORSED_ALARM_STATUS_BIT = 25;

        internal const int DOOR2_DOOR_HELD_ALARM_STATUS_BIT = 26;
        internal const int DOOR2_DOOR_FORSED_ALARM_STATUS_BIT = 27;

        // digital relay
        internal const int DOOR1_STRIKE_RELAY_FC = 0; //lookup
        /// <summary>
        /// Door 1 and reader 1 function codes occupy 0 to 11. These codes are a separate number
        /// space from the status bits above, even where the numbers coincide.
        /// </summary>
        internal const int AUX1_RELAY_FC = 1; //lookup
        internal const int READER1_GREEN_LED_FC = 2;
        internal const int READER1_RED_LED_FC = 3;
        internal const int READER1_BEEPER_FC = 4;
        internal const int READER1_DATA_HOLD_LINE_FC = 5;
        internal const int DOOR1_ACCESS_MODE_FC = 6;
        internal const int DOOR1_GRANT_ACCESS_FC = 7;
        internal const int DOOR1_DENY_ACCESS_FC = 8;
        internal const int READER1_REQUEST_PIN_FC = 9;
        internal const int DOOR1_HELD_ALARM_ENABLE_FC = 10;
        internal const int DOOR1_FORCED_ALARM_ENABLED_FC = 11;

        //V 2.0.1
        internal const int INTERFACE_HARDWARE_ALARMS_FC = 14;

        /// <summary>
        /// Each door 2 and reader 2 function code equals its door 1 or reader 1 counterpart plus
        /// 16. For example, READER1_BEEPER_FC is 4 and READER2_BEEPER_FC is 20, and
        /// DOOR1_DENY_ACCESS_FC is 8 while DOOR2_DENY_ACCESS_FC is 24.
        /// </summary>
        internal const int DOOR2_STRIKE_RELAY_FC = 16; //lookup
        internal const int AUX2_RELAY_FC = 17; //lookup
        internal const int READER2_GREEN_LED_FC = 18;
        internal const int READER2_RED_LED_FC = 19;
        internal const int READER2_BEEPER_FC = 20;
        internal const int READER2_DATA_HOLD_LINE_FC = 21;
        internal const int DOOR2_ACCESS_MODE_FC = 22;
        internal const int DOOR2_GRANT_ACCESS_FC = 23;
        internal const int DOOR2_DENY_ACCESS_FC = 24;
        internal const int READER2_REQUEST_PIN_FC = 25;
        internal const int DOOR2_HELD_ALARM_ENABLE_FC = 26;
        internal const int DOOR2_FORCED_ALARM_ENABLED_FC = 27;

        /// <summary>
        /// The disable codes sit in their own consecutive block, 160 to 163, and do not follow the
        /// plus-16 door 2 offset. Relay 1 and 2 come first, then aux relay 1 and 2.
        /// </summary>
        internal const int DISABLE_RELAY1_FC = 160;
        internal const int DISABLE_RELAY2_FC = 161;
        internal const int DISABLE_AUX_RELAY1_FC = 162;
        internal const int DISABLE_AUX_RELAY2_FC = 163;


    }

    /// <summary>
    /// Parameter key strings. The string value, not the constant name, is the key, so a value must
    /// keep its exact spelling and letter case. Changing it changes which entry it matches. Most
    /// keys are lowercase with underscores. Grouped entries are built from the "PREFIX.{0}.{1}"
    /// formats below.
    /// </summary>
    class IntellectMessageParams
    {

        /// <summary>
        /// Key for the ee_programmed parameter, kept apart from the group marked as coming from
        /// acmessage.h.
        /// </summary>
        internal const string EE_PROG = "ee_programmed";

        //From acmessage.h
        internal const string MAC = "mac";
        /// <summary>
        /// Here-I-am and heartbeat each pair a use_ flag key with a time key. Heartbeat also has a
        /// message key.
        /// </summary>
        internal const string USE_HERE_I_AM = "use_here_i_am";
        internal const string HERE_I_AM_TIME = "here_i_am_time";
        internal const string USE_HEARTBEAT = "use_heart_beat";
        internal const string HEARTBEAT_TIME = "heart_beat_time";
        internal const string HEARTBEAT_MSG = "heart_beat_message";
        /// <summary>
        /// Reset, tamper, AC and battery each use the same six suffixes after their own prefix:
        /// _enabled, _HRUL, _HRLL, _LRUL, _LRLL and _debounce_time. The suffixes after the prefix
        /// keep this mixed letter case.
        /// </summary>
        internal const string RESET_ENABLED = "reset_enabled";
        internal const string RESET_HRUL = "reset_HRUL";
        internal const string RESET_HRLL = "reset_HRLL";
        internal const string RESET_LRUL = "reset_LRUL";
        internal const string RESET_LRLL = "reset_LRLL";
        internal const string RESET_DEB_TIME = "reset_debounce_time";
        /// <summary>
        /// Needs two arguments. string.Format(DOWNLOAD_TIMES_FORMAT, 2, "x") yields
        /// "DOWNLOAD_TIMES.2.x". Passing only one argument makes string.Format throw a
        /// FormatException.
        /// </summary>
        internal const string DOWNLOAD_TIMES_FORMAT = "DOWNLOAD_TIMES.{0}.{1}"; //downlaod times for controller
        internal const string TAMPER_ENABLED = "tamper_enabled";
        internal const string TAMPER_HRUL = "tamper_HRUL";
        internal const string TAMPER_HRLL = "tamper_HRLL";
        internal const string TAMPER_LRUL = "tamper_LRUL";
        internal const string TAMPER_LRLL = "tamper_LRLL";
        internal const string TAMPER_DEB_TIME = "tamper_debounce_time";
        internal const string AC_ENABLED = "ac_enabled";
        internal const string AC_HRUL = "ac_HRUL";
        internal const string AC_HRLL = "ac_HRLL";
        internal const string AC_LRUL = "ac_LRUL";
        internal const string AC_LRLL = "ac_LRLL";
        internal const string AC_DEB_TIME = "ac_debounce_time";
        internal const string BATTERY_ENABLED = "battery_enabled";
        internal const string BATTERY_HRUL = "battery_HRUL";
        internal const string BATTERY_HRLL = "battery_HRLL";
        internal const string BATTERY_LRUL = "battery_LRUL";
        internal const string BATTERY_LRLL = "battery_LRLL";
        internal const string BATTERY_DEB_TIME = "battery_debounce_time";
        /// <summary>
        /// Door behaviour and controller task keys stand alone, outside the prefixed groups around
        /// them.
        /// </summary>
        internal const string DOOR_BEHAVIOUR = "door_behaviour";
        internal const string CONTROLLER_TASK = "controller_task";

        /// <summary>
        /// Host connection keys all share the host_ prefix in their values.
        /// </summary>
        internal const string HOST_CONN_ON_START = "host_connect_on_start";
        internal const string HOST_MAINTAIN_CONN = "host_maintain_connection";
        internal const string HOST_CONN_PORT = "host_connection_port";
        internal const string HOST_LISTEN_PORT = "host_listen_port";
        internal const string HOST_RECONN_INTRV= "host_reconnect_interval";
        internal const string HOST_TIMEOUT = "host_timeout";


        /// <summary>
        /// The value strings here, such as "host_use_encription", are matched as written.
        /// </summary>
        internal const string HOST_USE_ENCRIPT = "host_use_encription";
        internal const string HOST_RESP_TIME = "host_response_time";

        /// <summary>
        /// Event log keys share the evlog_ prefix. Lower alarms 1 to 3 are separate keys, while the
        /// upper alarm is a single key.
        /// </summary>
        internal const string EVLOG_PATH = "evlog_path";
        internal const string EVLOG_MAX_MSG = "evlog_max_messages";
        internal const string EVLOG_PORT = "evlog_port";
        internal const string EVLOG_DELAY = "evlog_delay";
        internal const string EVLOG_ENCRITP = "evlog_use_encryption";
        internal const string EVLOG_LOWER_ALARM_1 = "evlog_lower_alarm1";
        internal const string EVLOG_LOWER_ALARM_2 = "evlog_lower_alarm2";
        internal const string EVLOG_LOWER_ALARM_3 = "evlog_lower_alarm3";
        internal const string EVLOG_SEND_MSG_AFTER_COUNT = "evlog_send_msgs_after_count";
        internal const string EVLOG_SEND_MSG_AFTER_MIN = "evlog_send_msgs_after_min";
        internal const string EVLOG_DATE_FORMAT = "evlog_date_format";
        internal const string EVLOG_UPPER_ALARM = "evlog_upper_alarm";

        /// <summary>
        /// More evlog_ keys: the sending method, listen port, inactivity settings, retry delay and
        /// separator.
        /// </summary>
        internal const string EVLOG_SENDIDNG_METHOD = "evlog_sending_method";
        internal const string EVLOG_LISTEN_PORT = "evlog_listen_port";
        internal const string EVLOG_INACTIV_MIN = "evlog_inactivity_minutes";
        internal const string EVLOG_USE_INACTIV = "evlog_use_inactivity";
        internal const string EVLOG_SEC_BEFORE_RETRY = "evlog_seconds_before_retry";
        internal const string EVLOG_SEPARATOR = "evlog_separator";

        /// <summary>
        /// The evlog_ ...._switch keys for power, battery, tamper and input events are four
        /// distinct strings.
        /// </summary>
        internal const string EVLOG_POWER_FAILURE_SWITCH = "evlog_power_failure_switch";
        internal const string EVLOG_BATTERY_DEFECT_SWITCH = "evlog_battery_defect_switch";
        internal const string EVLOG_CONTROLLER_TAMPER_SWITCH = "evlog_controller_tamper_switch";
        internal const string EVLOG_INPUTS_EVENTS_SWITCH = "evlog_inputs_events_switch";

        /// <summary>
        /// Network keys all begin with network_. The IP and the IP alias are separate entries.
        /// </summary>
        internal const string NETWORK_BOOT_PROT = "network_boot_protocol";
        internal const string NETWORK_NETMASK = "network_netmask";
        internal const string NETWORK_BROADCAST = "network_broadcast";
        internal const string NETWORK_GATEWAY = "network_gateway";
        internal const string NETWORK_DHCP_CLIENT = "network_dhcp_client";
        internal const string NETWORK_MEDIA = "network_media";
        internal const string NETWORK_IP_ALIAS = "network_ip_alias";
        internal const string NETWORK_IP = "network_ip";

        internal const string PRIORITY = "priority";

        //if no behaviour, then we have function code
        internal const string BEHAVIOUR = "behaviour"; //area or door
        /// <summary>
        /// Normal and extended gat keys sit next to the flag that selects extended access.
        /// </summary>
        internal const string NORMAL_GAT = "normal_gat";
        internal const string EXT_GAT = "ext_gat";
        internal const string USE_EXTENDED_ACCESS = "use_extended_access";

        /// <summary>
        /// Minimum open time and held time are plain keys with no door prefix.
        /// </summary>
        internal const string MIN_OPEN_TIME = "min_open_time";
        internal const string HELD_TIME = "held_time";

        /// <summary>
        /// REX keys reuse the six-suffix scheme described for reset and tamper, with the rex_
        /// prefix. They add rex_time, rex_ud_option and rex_value.
        /// </summary>
        internal const string REX_TIME = "rex_time";
        internal const string REX_UD_OPTION = "rex_ud_option";
        internal const string REX_ENABLED = "rex_enabled";
        internal const string REX_HRUL = "rex_HRUL";
        internal const string REX_HRLL = "rex_HRLL";
        internal const string REX_LRUL = "rex_LRUL";
        internal const string REX_LRLL = "rex_LRLL";
        internal const string REX_VALUE = "rex_value";
        internal const string REX_DEBOUNCE_TIME = "rex_debounce_time";

        /// <summary>
        /// Door switch keys follow the same suffix scheme with the door_switch_ prefix, plus
        /// door_switch_value.
        /// </summary>
        internal const string DOOR_SWITCH_ENABLED = "door_switch_enabled";
        internal const string DOOR_SWITCH_HRUL = "door_switch_HRUL";
        internal const string DOOR_SWITCH_HRLL = "door_switch_HRLL";
        internal const string DOOR_SWITCH_LRUL = "door_switch_LRUL";
        internal const string DOOR_SWITCH_LRLL = "door_switch_LRLL";
        internal const string DOOR_SWITCH_VALUE = "door_switch_value";
        internal const string DOOR_SWITCH_DEBOUNCE_TIME = "door_switch_debounce_time";

        //new should be used
        internal const string IS_RIGHT = "is_right";

        //hyp ee params
        internal const string READER_TYPE = "reader_type";
        /// <summary>
        /// Reader type and lookup type keys.
        /// </summary>
        internal const string LOOKUP_TYPE="lookup_type";

        /// <summary>
        /// Alive, report and alive message keys have no reader or door prefix in their values.
        /// </summary>
        internal const string ALIVE_ENABLED = "alive_enabled";
        internal const string REPORT_ENABLED = "report_enabled";
        internal const string ALIVE_TIME = "alive_time";
        internal const string ALIVE_MESSAGE = "alive_message";

        /// <summary>
        /// PIN settings share the pin_ prefix. Lockout time, PIN command acceptance and keypad type
        /// use other names.
        /// </summary>
        internal const string ACCESS_MODE = "access_mode";
        internal const string PIN_SIZE = "pin_size";
        internal const string PIN_TIME_LIMIT = "pin_time_limit";
        internal const string PIN_TRY_LIMIT = "pin_try_limit";
        internal const string PIN_END = "pin_end";
        internal const string PIN_CLEAR = "pin_clear";
        internal const string PIN_SCHEDULE = "pin_schedule";
        internal const string LOCKOUT_TIME = "lockout_time";
        internal const string ACCEPTS_PIN_COMMANDS = "accepts_pin_commands";
        internal const string KEYPAD_TYPE = "keypad_type";

        /// <summary>
        /// Anti-passback style keys: type, time and action.
        /// </summary>
        internal const string APB_TYPE = "apb_type";
        internal const string APB_TIME = "apb_time";
        internal const string APB_ACTION = "abp_action";

        //digitalInput params
        internal const string ADDRESS = "address";
        /// <summary>
        /// The unprefixed HRUL, HRLL, LRUL, LRLL, debounce_time and enabled keys are the
        /// digital-input forms. The reset, tamper, rex and door_switch groups above add their own
        /// prefix to the same suffixes.
        /// </summary>
        internal const string TIMER_VALUE = "timer_value";
        internal const string HRUL = "HRUL";
        internal const string HRLL = "HRLL";
        internal const string LRUL = "LRUL";
        internal const string LRLL = "LRLL";
        internal const string DEBOUNCE_TIME = "debounce_time";
        internal const string ENABLED = "enabled";
        /// <summary>
        /// Twelve value keys: value_0 to value_9, then value_a and value_b.
        /// </summary>
        internal const string VALUE0 = "value_0";
        internal const string VALUE1 = "value_1";
        internal const string VALUE2 = "value_2";
        internal const string VALUE3 = "value_3";
        internal const string VALUE4 = "value_4";
        internal const string VALUE5 = "value_5";
        internal const string VALUE6 = "value_6";
        internal const string VALUE7 = "value_7";
        internal const string VALUE8 = "value_8";
        internal const string VALUE9 = "value_9";
        internal const string VALUEA = "value_a";
        internal const string VALUEB = "value_b";

        /// <summary>
        /// Both formats take two arguments. MESSAGEPRIORITY_FORMAT with (3, PRIORITY) gives
        /// "MESSAGEPRIORITY.3.priority".
        /// </summary>
        internal const string MESSAGEPRIORITY_FORMAT = "MESSAGEPRIORITY.{0}.{1}";    //MESSAGEPRIORITY index
        internal const string EVENTMESSAGECODE_FORMAT = "EVENTMESSAGECODE.{0}.{1}";  //MESSAGEPRIORITY index

        /// <summary>
        /// Task code and event code keys.
        /// </summary>
        internal const string TASK_CODE = "task_code";
        internal const string EVENT_CODE = "event_code";

        /// <summary>
        /// Class code and class name keys.
        /// </summary>
        internal const string CLASS_CODE = "class_code";
        internal const string CLASS_NAME = "class_name";

        /// <summary>
        /// HOSTPC entries combine with the comm_channel, max_pings and shared_seed keys that
        /// follow, for example "HOSTPC.1.max_pings".
        /// </summary>
        internal const string HOSTPC_FORMAT = "HOSTPC.{0}.{1}"; //HOSTPC index
        internal const string COMM_CHANNEL = "comm_channel";
        internal const string MAX_PINGS = "max_pings";
        internal const string SHARED_SEED = "shared_seed";

        /// <summary>
        /// USE_LAN_WAN is documented as true/false, whereas ON_VALUE and OFF_VALUE below are "1"
        /// and "0". A string comparison with ON_VALUE does not match "true".
        /// </summary>
        internal const string USE_LAN_WAN = "use_lanwan_connection"; //true/false
        internal const string WAIT_TIME = "wait_time";
        internal const string USERNAME = "username";
        internal const string SCRIPT = "script";

        /// <summary>
        /// Host address, HOSTIP format and ip key. HOSTIP_FORMAT with (0, IP) gives "HOSTIP.0.ip".
        /// </summary>
        internal const string HOST_ADDRESS = "host_address";
        internal const string HOSTIP_FORMAT = "HOSTIP.{0}.{1}"; //HOSTIP index
        internal const string IP = "ip";


        //separators
        internal const char SEPARATOR1 = '$';
        /// <summary>
        /// Five distinct single characters, the last of them a space. If a value is split on one of
        /// them, any occurrence of that character inside the value also splits it.
        /// </summary>
        internal const char SEPARATOR2 = ';';
        internal const char SEPARATOR3 = '%';
        internal const char SEPARATOR4 = ',';
        internal const char SEPARATOR5 = ' ';

        //values
        internal const string ON_VALUE = "1";
        /// <summary>
        /// Flag values are the strings "1" and "0", so comparisons against them are string
        /// comparisons, not numeric or boolean ones.
        /// </summary>
        internal const string OFF_VALUE = "0";

        //others
        internal const string NUMBER = "number";
        /// <summary>
        /// Number and count keys.
        /// </summary>
        internal const string COUNT = "count";

        //messageparams
        internal const string HOLIDAYS = "holidays";
        /// <summary>
        /// Time zones and access levels keys, listed with holidays and accounts under message
        /// parameters.
        /// </summary>
        internal const string TIME_ZONES = "time_zones";
        internal const string ACCESS_LEVELS = "access_levels";
        internal const string ACCOUNTS = "accounts";

        //ELEVATOR RELAY
        internal const string ELEVRELAY = "ELEVRELAY";

        /// <summary>
        /// Starts with the same text as the ELEVRELAY constant followed by a dot. ELEVATOR_FORMAT
        /// with (1, ELEV_TIMEOUT) gives "ELEVRELAY.1.elev_timeout".
        /// </summary>
        internal const string ELEVATOR_FORMAT = "ELEVRELAY.{0}.{1}"; //ELEVATOR index
        internal const string ELEV_TIMEOUT = "elev_timeout";
        internal const string ELEV_TYPE = "elev_type";
        internal const string ELEV_OFFSTATE = "elev_offstate";
        internal const string ELEV_POLLDELAY = "elev_polldelay";

        /// <summary>
        /// Group, relay type and relay id values have no elev_ prefix, even though their constant
        /// names do. The reader keys below keep elev_ in the value.
        /// </summary>
        internal const string ELEV_GROUP_ID = "group_id";
        internal const string ELEV_RELAY_TYPE = "relay_type";
        internal const string ELEV_RELAY_ID = "relay_id";
        internal const string ELEV_READER_ID = "elev_reader_id";
        internal const string ELEV_READER_TYPE = "elev_reader_type";

        /// <summary>
        /// Elevator group count key.
        /// </summary>
        internal const string ELEV_GROUP_COUNT = "elev_group_count";

        /// <summary>
        /// OUTPUTS entries pair with the state and func_code keys, for example OUTPUTS_FORMAT with
        /// (2, STATE) giving "OUTPUTS.2.state".
        /// </summary>
        internal const string OUTPUTS_FORMAT = "OUTPUTS.{0}.{1}"; //ELEVATOR index
        internal const string STATE = "state";
        internal const string FUNC_CODE = "func_code";

        //IORULE
        internal const string IORULE_FORMAT = "IORULE.{0}.{1}";
        /// <summary>
        /// IORULE entries use lhs, rhs and eq, for example "IORULE.0.lhs". IO_RULE_SEPARATOR ('@')
        /// is defined further down.
        /// </summary>
        internal const string LHS = "lhs";
        internal const string RHS = "rhs";
        internal const string EQ = "eq";
        //MESSAGEPARAM

        internal const string INTELLECT_ID_FORMAT = "{0}.{1}";
        /// <summary>
        /// A .NET custom format. Uppercase MM is the month, whereas lowercase mm would be minutes.
        /// Day and month are padded to two digits and the year has four.
        /// </summary>
        internal const string DATE_FORMAT = "dd-MM-yyyy"; //1. hyp_import_ptr=0 if use, is ignored when downloading
        /// <summary>
        /// Wraps the second argument in angle brackets, so ("holidays", 3) gives
        /// "holidays&lt;3&gt;". INTELLECT_ID_FORMAT just above joins its two arguments with a dot.
        /// </summary>
        internal const string MESSAGE_PARAM_FORMAT = "{0}<{1}>";
        /// <summary>
        /// HH is the 24-hour clock, so 3:07:09 in the afternoon formats as "15:07:09".
        /// </summary>
        internal const string TIME_FORMAT = "HH:mm:ss";
        /// <summary>
        /// Type key.
        /// </summary>
        internal const string TYPE = "type"; //may be 0

        /// <summary>
        /// Uppercase TIME_ZONE and MESSAGEPRIORITY strings. MESSAGEPRIORITY equals the prefix used
        /// in MESSAGEPRIORITY_FORMAT.
        /// </summary>
        internal const string TIME_ZONE = "TIME_ZONE";
        internal const string MESSAGEPRIORITY = "MESSAGEPRIORITY";

        /// <summary>
        /// Used with IO rules. '@' appears in none of the other separator constants.
        /// </summary>
        internal const char IO_RULE_SEPARATOR = '@';

        /// <summary>
        /// Joins destination and index with an underscore, so (2, 5) gives "2_5".
        /// </summary>
        internal const string EVENT_MSG_FORMAT = "{0}_{1}"; //destination_index

        /// <summary>
        /// Uses ';', the same character as SEPARATOR2, between its two arguments. Splitting the
        /// result on SEPARATOR2 gives back the two parts, as long as neither part itself contains
        /// ';'.
        /// </summary>
        internal const string ELEV_NUMBER_FORMAT = "{0};{1}";

        //error messages - +++dll error messages (SockDLL)
        internal const string STATUS_CHECK_INTERVAL = "status_check_interval";
        /// <summary>
        /// Connect and config timeout keys. DLL_LISTENING_PORT's value is "listen_port", which is
        /// different from HOST_LISTEN_PORT's "host_listen_port".
        /// </summary>
        internal const string CONNECT_TIMEOUT = "connect_timeout";
        internal const string CONFIG_TIMEOUT = "config_timeout";
        internal const string DLL_LISTENING_PORT = "listen_port";

        /// <summary>
        /// OBJECTS entries pair with the id key, for example "OBJECTS.4.id".
        /// </summary>
        internal const string OBJECTS_FORMAT = "OBJECTS.{0}.{1}"; //OBJECTS index
        internal const string OBJECT_ID = "id";

        /// <summary>
        /// CARDS entries pair with person_id and the card keys below.
        /// </summary>
        internal const string CARDS_FORMAT = "CARDS.{0}.{1}"; //CARDS index
        internal const string CARDS_PERSON_ID = "person_id";

        /// <summary>
        /// Most card option values begin with hid_. The two schedule group keys further down do
        /// not.
        /// </summary>
        internal const string CARDS_PIN_EX = "hid_pin_exempt";
        internal const string CARDS_LINE_TAG = "hid_line_tag";
        internal const string CARDS_ESCORT_ID = "hid_escort_id";
        internal const string CARDS_USE_EX_ACCESS = "hid_use_extended_access";
        internal const string CARDS_ENABLE_PIN_COM = "hid_enable_pin_commands";
        /// <summary>
        /// In-schedule and out-schedule group keys use values without the CARDS_ or elev prefix.
        /// </summary>
        internal const string CARDS_IN_SCH_ELEV = "inschedule_group";
        internal const string CARDS_OUT_SCH_ELEV = "outschedule_group";
    }

    /// <summary>
    /// Status bit indexes and function codes for the V200 variant. Reset and degraded mode are at 6
    /// and 7. Tamper, AC and battery keep the state-then-alarm pairing at 10 to 15. The same names
    /// hold different numbers in V100Consts.
    /// </summary>
    class V200Consts
    {
        internal const int RESET_BIT_STATUS_BIT = 6;
        internal const int DEGRADED_MODE_STATUS_BIT = 7;

        internal const int TAMPER_SWITCH_STATUS_BIT = 10; //lookup
        internal const int TAMPER_SWITCH_ALARM_STATUS_BIT = 11; //lookup

        internal const int AC_FAILURE_STATUS_BIT = 12; //lookup
        internal const int AC_FAILURE_ALARM_STATUS_BIT = 13; //lookup

        internal const int BATTERY_SWITCH_STATUS_BIT = 14; //lookup
        internal const int BATTERY_SWITCH_ALARM_STATUS_BIT = 15; //lookup

        /// <summary>
        /// One pair of input point bits, 16 and 17, is defined alongside a separate input point
        /// count of 16.
        /// </summary>
        internal const int INPUT_POINT_STATUS_BIT = 16; //lookup
        internal const int INPUT_POINT_ALARM_STATUS_BIT = 17; //lookup

        /// <summary>
        /// Sixteen input points and two relays for this variant.
        /// </summary>
        internal const int INPUT_POINT_COUNT = 16;
        internal const int RELAY_COUNT = 2;

        /// <summary>
        /// Relay function codes 0 and 1. RELAY1_FC and RELAY_DATA_BLOC_FC share the value 0.
        /// </summary>
        internal const int RELAY1_FC = 0; //lookup
        internal const int RELAY2_FC = 1; //lookup

        /// <summary>
        /// Disable codes 96 and 97. DISABLE_RELAY1_FC and DISABLE_RELAY_DATA_BLOC_FC share the
        /// value 96.
        /// </summary>
        internal const int DISABLE_RELAY1_FC = 96;
        internal const int DISABLE_RELAY2_FC = 97;

        /// <summary>
        /// Same value as RELAY1_FC.
        /// </summary>
        internal const int RELAY_DATA_BLOC_FC = 0;

        /// <summary>
        /// Suppress codes 2 to 4 follow directly after relay codes 0 and 1.
        /// </summary>
        internal const int SUPPRESS_TAMPER_ALARM_FC = 2;
        internal const int SUPPRESS_BATTERY_ALARM_FC = 3;
        internal const int SUPPRESS_AC_FAIL_ALARM_FC = 4;

        /// <summary>
        /// Same value as DISABLE_RELAY1_FC.
        /// </summary>
        internal const int DISABLE_RELAY_DATA_BLOC_FC = 96;

    }
    /// <summary>
    /// Status bits and codes for the V300 variant. Two input points sit at bits 0/1 and 4/5. Reset,
    /// degraded, tamper, AC and battery use the same indexes as V200Consts (6 to 15).
    /// </summary>
    class V300Consts
    {

        /// <summary>
        /// Two input points in this variant, compared with sixteen in V200.
        /// </summary>
        internal const int INPUT_POINT_COUNT = 2;

        /// <summary>
        /// Input point 1 uses bits 0 and 1.
        /// </summary>
        internal const int INPUT_POINT1_STATUS_BIT = 0;
        internal const int INPUT_POINT1_ALARM_STATUS_BIT = 1;


        /// <summary>
        /// Input point 2 starts at bit 4, not 2.
        /// </summary>
        internal const int INPUT_POINT2_STATUS_BIT = 4;
        internal const int INPUT_POINT2_ALARM_STATUS_BIT = 5;

        
        internal const int RESET_BIT_STATUS_BIT = 6;
        internal const int DEGRADED_MODE_STATUS_BIT = 7;

        internal const int TAMPER_SWITCH_STATUS_BIT = 10; //lookup
        internal const int TAMPER_SWITCH_ALARM_STATUS_BIT = 11; //lookup

        internal const int AC_FAILURE_STATUS_BIT = 12; //lookup
        internal const int AC_FAILURE_ALARM_STATUS_BIT = 13; //lookup

        internal const int BATTERY_SWITCH_STATUS_BIT = 14; //lookup
        internal const int BATTERY_SWITCH_ALARM_STATUS_BIT = 15; //lookup


        /// <summary>
        /// The relay data block code is 0, the same as in V200. The disable block code is 108 here,
        /// not 96.
        /// </summary>
        internal const int RELAY_DATA_BLOC_FC = 0;
        internal const int DISABLE_RELAY_DATA_BLOC_FC = 108;

        
        /// <summary>
        /// Twelve relays, compared with two in V200.
        /// </summary>
        internal const int RELAY_COUNT = 12;

    }

    /// <summary>
    /// Task codes and restart task codes are separate numbering schemes.
    /// </summary>
    class TaskCodes
    {
        internal const int INDENTIFICATION = 1;
        internal const int ACCESS = 2;
        internal const int RS485 = 3;
        internal const int IO_LINKER = 4;
        internal const int EVENT_LOGGER = 5;
        internal const int LOCAL_IO = 6;
        internal const int MONITOR = 7;

        // case 8 of 'ganged' controllers only
        internal const int P2P_SENDER = 8;

        // case 9 of 'ganged' controllers only.
        // used when this controller is in "ganged" mode, and is receiving
        // 'ganged' access requests from other controllers.
        internal const int P2P_RECEIVER = 9;

        // case 10 - internal message processing & TCP/IP packet handling task
        internal const int COMMUNICATION = 10;

        // case 14 - compatibility for 'ganged' controllers only - used when
        // this controller is issuing messages to, or handling messages released
        // from, slave controllers.
        internal const int SMARTCARD_COMM = 14;

        // other codes ...
        internal const int ALL_TASKS = 99;
        /// <summary>
        /// Both 99 and 101 sit outside the 1 to 14 range used by the individual tasks above them.
        /// </summary>
        internal const int POST_ACCESS_PROCESSOR = 101;

        //restart task codes
        internal const int RST_IDENTIFICATION = 1;
        /// <summary>
        /// Restart codes keep 1, 2 and 99 but shift the rest. RS485 takes two chains (3 and 4), so
        /// IO_LINKER is 4 as a task but 5 as RST_IO_LINKER, EVENT_LOGGER moves from 5 to 6, and
        /// COMMUNICATION moves from 10 to 9. Never reuse a task code as a restart code.
        /// </summary>
        internal const int RST_ACCESS = 2;
        internal const int RST_RS485_CHAIN0 = 3;
        internal const int RST_RS485_CHAIN1 = 4;
        internal const int RST_IO_LINKER = 5;
        internal const int RST_EVENT_LOGGER = 6;
        internal const int RST_LOCAL_IO = 7;
        internal const int RST_COMMUNICATION = 9;
        internal const int RST_P2P_SENDER = 10;
        internal const int RST_P2P_RECEIVER = 11;
        internal const int RST_ALL_TASKS = 99;
    }

    /// <summary>
    /// Zero means success. Library failures are negative, counting down from -10001. Two positive
    /// values equal the Windows Sockets codes for connection reset (10054) and connection refused
    /// (10061), so a plain check such as result &lt; 0 does not catch those two.
    /// </summary>
    class ReturnCodes
    {
        internal const int RC_SUCCESS = 0;

        /// <summary>
        /// General failure and invalid parameter are the first two negative codes.
        /// </summary>
        internal const int RC_GENERAL_FAILURE = -10001;
        internal const int RC_INVALID_PARAMETER = -10002;

        /// <summary>
        /// Connection, validity, communication and array size failures run from -10003 to -10006.
        /// </summary>
        internal const int RC_CONTROLLER_NOT_CONNECTED = -10003;
        internal const int RC_CONTROLLER_NOT_VALID = -10004;
        internal const int RC_BAD_COMMUNICATION = -10005;
        internal const int RC_INVALID_ARRAY_SIZE = -10006;

        /// <summary>
        /// File error on the host side.
        /// </summary>
        internal const int RC_FILE_ERROR_ON_HOST = -10007;

        /// <summary>
        /// All messages read and queue empty are separate codes, -10008 and -10009.
        /// </summary>
        internal const int RC_ALL_MSGS_READ = -10008;
        internal const int RC_QUEUE_EMPTY = -10009;
        internal const int RC_INVALID_MESSAGE_CODE = -10010;
        internal const int RC_INVALID_MESSAGE = -10011;

        /// <summary>
        /// -10014 reports an error log with no errors. -10015 reports a failure to create a worker
        /// thread.
        /// </summary>
        internal const int RC_ERROR_LOG_CONTAINS_NO_ERRORS = -10014;
        internal const int RC_FAILURE_CREATING_WORKER_THREAD = -10015;

        /// <summary>
        /// File error on the controller side, kept apart from the host-side code -10007.
        /// </summary>
        internal const int RC_FILE_ERROR_ON_CONTROLLER = -10017;
        internal const int RC_ERROR_SENDING_MESSAGE_TO_THREAD = -10018;

        /// <summary>
        /// These match SocketError.ConnectionReset and SocketError.ConnectionRefused in
        /// System.Net.Sockets.
        /// </summary>
        internal const int RC_CONN_RESET_BY_PEER = 10054;
        internal const int RC_CONN_REFUSED = 10061;

        /// <summary>
        /// Entry not found.
        /// </summary>
        internal const int RC_ENTRY_NOT_FOUND = -10021;

        /// <summary>
        /// Encryption library error.
        /// </summary>
        internal const int RC_ENCRYPTION_DLL_ERROR = -10022;


        //+++Added in order to check headers

        internal const int RC_INVALID_HEADER_SIZE = -10023;   
        /// <summary>
        /// Header size and header content failures are distinct codes, -10023 and -10024.
        /// </summary>
        internal const int RC_INVALID_HEADER = -10024; 
        

    }
}
