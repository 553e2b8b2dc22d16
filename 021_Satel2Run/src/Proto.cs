/*
 * Holds the fixed lookup tables and small byte codecs for talking to an alarm panel. A static
 * constructor fills eleven dictionaries once, and the public getters read them, returning a fixed
 * fallback when a key is missing. Command codes map to expected answer lengths, to object, event
 * and state names for status answers, and back from (object type, action) pairs. Event codes map
 * to names for an occurrence or a restore, and type bytes map to display texts. The other helpers
 * pack a user code and the clock into bytes and unpack answer bytes into flags, characters, text
 * or a hex dump; no table is changed after the constructor.
 */
using Satel2Run.Satel2Run.Properties;
using System;
using System.Collections.Generic;

namespace Satel2Run
{
    /// <summary>
    /// Every member is static, so the class is used by name and each table exists once per process;
    /// nothing here keeps per-connection state.
    /// </summary>
    class Proto
    {
        /// <summary>
        /// Result codes an answer can report, which GetTextOfAnswer turns into resource texts.
        /// ANS_Can_not_arm_but_can_use_force_arm and ANS_Can_not_arm are written in decimal: 17 and
        /// 18 are 0x11 and 0x12, so the named values run 0x00-0x08, then 0x11, 0x12 and 0xFF. The
        /// enum is byte-based, so casting any received byte gives an AnswerCodes value even when no
        /// member has that number; GetTextOfAnswer returns the error caption for those.
        /// </summary>
        internal enum AnswerCodes : byte
        {

            ANS_OK = 0x00,
            ANS_Requesting_user_code_not_found= 0x01,
            ANS_No_access = 0x02,
            ANS_Selected_user_does_not_exist = 0x03,
            ANS_Selected_user_already_exists = 0x04,
            ANS_Wrong_code_or_code_already_exists = 0x05,
            ANS_Telephone_code_already_exists = 0x06,
            ANS_Changed_code_is_the_same = 0x07,
            ANS_Other_error = 0x08,
            /// <summary>
            /// Decimal 17 is 0x11; the gap after ANS_Other_error (0x08) means a cast of, say, 0x0A
            /// has no name and maps to the error caption text.
            /// </summary>
            ANS_Can_not_arm_but_can_use_force_arm = 17,
            ANS_Can_not_arm = 18,
            ANS_Command_accepted = 0xFF
        };
        /// <summary>
        /// One-byte command codes. Each value is the key into answerToLength, and the status reads
        /// are also keys into eventsAndStates, so changing a number here moves the entry it finds
        /// in those tables. Every member except WRITE_USER_LOCKS, REMOVE_USER, CREATE_USER and
        /// CHANGE_USER has an answer length.
        /// </summary>
        internal enum Commands : byte
        {
            /// <summary>
            /// The block 0x00-0x2F has answer lengths throughout; it also has eventsAndStates
            /// entries, except CMD_RTC_and_basic_status_bits and the twelve troubles memory parts.
            /// </summary>
            CMD_zones_violation = 0x00,
            CMD_zones_tamper = 0x01,
            CMD_zones_alarm = 0x02,
            CMD_zones_tamper_alarm = 0x03,
            CMD_zones_alarm_memory = 0x04,
            CMD_zones_tamper_alarm_memory = 0x05,
            CMD_zones_bypass = 0x06,
            CMD_zones_NO_VIOLATION_trouble = 0x07,
            CMD_zones_LONG_VIOLATION_trouble = 0x08,
            /// <summary>
            /// Partition reads 0x09-0x16 expect four bytes in both modes; BytesToBitesList would
            /// turn four bytes into 32 flags.
            /// </summary>
            CMD_armed_partitions_SUPPRESSED = 0x09,
            CMD_armed_partitions_REALLY = 0x0A,
            CMD_partitions_armed_in_mode_2 = 0x0B,
            CMD_partitions_armed_in_mode_3 = 0x0C,
            CMD_partitions_with_1st_code_entered = 0x0D,
            CMD_partitions_entry_time = 0x0E,
            CMD_partitions_exit_time_more_than_10s = 0x0F,
            CMD_partitions_exit_time_less_than_10s = 0x10,
            CMD_partitions_temporary_blocked = 0x11,
            CMD_partitions_blocked_for_guard_round = 0x12,
            CMD_partitions_alarm = 0x13,
            CMD_partitions_fire_alarm = 0x14,
            CMD_partitions_alarm_memory = 0x15,
            CMD_partitions_fire_alarm_memory = 0x16,
            /// <summary>
            /// Output state reads use 16 bytes, or 32 when the longer answer is awaited, and map to
            /// SATEL2_RELAY with ON and OFF event names.
            /// </summary>
            CMD_outputs_state = 0x17,
            CMD_doors_opened = 0x18,
            CMD_doors_opened_long = 0x19,
            /// <summary>
            /// This read has a nine-byte answer length but no eventsAndStates entry, so
            /// TryGetEventsByCommand returns false for it.
            /// </summary>
            CMD_RTC_and_basic_status_bits = 0x1A,
            /// <summary>
            /// Troubles parts 1-7 have all-null eventsAndStates entries, while the memory parts
            /// below have no entry at all; callers see true with nulls for the first and false for
            /// the second.
            /// </summary>
            CMD_troubles_part_1 = 0x1B,
            CMD_troubles_part_2 = 0x1C,
            CMD_troubles_part_3 = 0x1D,
            CMD_troubles_part_4 = 0x1E,
            CMD_troubles_part_5 = 0x1F,
            CMD_troubles_memory_part_1 = 0x20,
            CMD_troubles_memory_part_2 = 0x21,
            CMD_troubles_memory_part_3 = 0x22,
            CMD_troubles_memory_part_4 = 0x23,
            CMD_troubles_memory_part_5 = 0x24,
            CMD_partitions_with_violated_zones = 0x25,
            CMD_zones_isolate = 0x26,
            CMD_partitions_with_verified_alarms = 0x27,
            CMD_zones_masked = 0x28,
            CMD_zones_masked_memory = 0x29,
            CMD_partitions_armed_in_mode_1 = 0x2a,
            CMD_partitions_with_warning_alarms = 0x2b,
            CMD_troubles_part_6 = 0x2c,
            CMD_troubles_part_7 = 0x2d,
            CMD_troubles_memory_part_6 = 0x2E,
            CMD_troubles_memory_part_7 = 0x2F,

            /// <summary>
            /// Codes 0x7C-0x7F have answer lengths but no event names: 12 bytes for the module
            /// version, 3 for a zone temperature, 14 for the panel version and 5 or 6 for
            /// CMD_GET_ALL_STATES.
            /// </summary>
            CMD_INT_RS_ETHM_1_module_version = 0x7c,
            CMD_read_zone_temperature = 0x7d,
            CMD_INTEGRA_version = 0x7e,
            CMD_GET_ALL_STATES = 0x7f,
            /// <summary>
            /// CMD_NULL has the value 0x0D, the same as CMD_partitions_with_1st_code_entered, so
            /// both names are one dictionary key: GetAnswerLength(CMD_NULL, ...) returns 4 and
            /// TryGetEventsByCommand(CMD_NULL, ...) yields the 1ST_CODE entry. Turning 0x0D back
            /// into a name may print either member.
            /// </summary>
            CMD_NULL = 0x0D ,

            /// <summary>
            /// Arming in modes 0-3 sits at 0x80-0x83 and force arming at 0xA0-0xA3, so each
            /// force-arm code is the matching arm code plus 0x20 (0x81 + 0x20 = 0xA1). All eight,
            /// plus disarm and clear alarm, expect twelve-byte answers.
            /// </summary>
            CMD_Arm_in_mode_0 = 0x80,
            CMD_Arm_in_mode_1 = 0x81,
            CMD_Arm_in_mode_2 = 0x82,
            CMD_Arm_in_mode_3 = 0x83,
            CMD_Disarm = 0x84,
            CMD_Clear_alarm = 0x85,
            CMD_Force_arm_in_mode_0 = 0xa0,
            CMD_Force_arm_in_mode_1 = 0xa1,
            CMD_Force_arm_in_mode_2 = 0xa2,
            CMD_Force_arm_in_mode_3 = 0xa3,
            /// <summary>
            /// Zone and output controls are numbered 0x86-0x89 and 0x90-0x91, between the arm block
            /// and the force-arm block; the enum order here differs from the numeric order, so read
            /// the values, not the positions.
            /// </summary>
            CMD_Zones_bypass = 0x86,
            CMD_Zones_unbypass = 0x87,
            CMD_Outputs_on = 0x88,
            CMD_Outputs_off = 0x89,
            CMD_Open_door = 0x8a,
            CMD_Clear_trouble_memory = 0x8b,
            /// <summary>
            /// CMD_Result, 0xEF, is declared among the actions, but its answerToLength entry is a
            /// single byte in both modes.
            /// </summary>
            CMD_Result = 0xEF,
            CMD_Set_RTC_clock = 0x8e,
            CMD_Zones_isolate = 0x90,
            CMD_Outputs_switch = 0x91,
            /// <summary>
            /// CMD_Read_device_name is the command that the (SATEL2, READ_CONFIG) react resolves
            /// to; its answer is 0x13 (19) bytes in both modes.
            /// </summary>
            CMD_Read_device_name = 0xEE,
            /// <summary>
            /// CMD_Enter_1st_code serves three reacts (1ST_CODE_ARM, 1ST_CODE_DISARM,
            /// 1ST_CODE_CANCEL); Get1stCodeAction supplies the byte that tells them apart.
            /// </summary>
            CMD_Enter_1st_code = 0x8D,
            CMD_Read_event = 0x8c,
            CMD_Get_event_text = 0x8f,


            /// <summary>
            /// User handling codes 0xE0-0xE8. Only READ_SELF_INFO, READ_USER, READ_USER_LIST,
            /// READ_USER_LOCKS and MANAGE_CARD have answer lengths, so GetAnswerLength returns 0xFF
            /// for the other four.
            /// </summary>
            CMD_READ_SELF_INFO = 0xE0,
            CMD_READ_USER = 0xE1,
            CMD_READ_USER_LIST = 0xE2,
            CMD_READ_USER_LOCKS = 0xE3,
            CMD_WRITE_USER_LOCKS = 0xE4,
            CMD_REMOVE_USER = 0xE5,
            CMD_CREATE_USER = 0xE6,
            CMD_CHANGE_USER = 0xE7,
            CMD_MANAGE_CARD = 0xE8
        };

        /// <summary>
        /// Partition type bytes. The numbers 0-8 are the same keys groupTypes uses, so
        /// GetGroupTypeText((byte)GroupType.Vault) returns the Vault resource text; a new member
        /// needs a matching groupTypes entry to get a text other than UNKNOWN.
        /// </summary>
        internal enum GroupType : byte
        {
            Normal = 0,
            Lock_on_time = 1,
            Depends_and = 2,
            Depends_or = 3,
            According_timer_1_32 = 4,
            According_timer_33_64 = 5,
            Control_by_timer_1_32 = 6,
            Control_by_timer_33_64 = 7,
            Vault = 8
        };

        /// <summary>
        /// Kind of an event's long description: byte 2 of the event-text answer (CMD_Get_event_text),
        /// telling which element the event's source number names.
        /// </summary>
        internal enum Events : byte
        {
            SYSTEM_EVENT = 0x00,
            ZONE_ALARM = 0x01,
            ARMING_USER = 0x02,
            GROUP_ALARM = 0x04,
            GROUP_VIOLATION = 0x05,
            ZONE_ALARM_RESET = 0x06,
            LCD_KEYPAD_VIOLATE = 0x07,
            LCD_KEYPAD_KEY_STATE = 0x08,
            RELAY_SWITCHED_ON = 0x09,
            RELAY_SWITCHED_OFF = 0x0A,
            ZONE_VIOLATION = 0x0B,
            TIMER_COMMAND = 0x0C,
            FIRE_ALARM = 0x0E,
            /// <summary>
            /// 0x1E and 0x1F are the kind bytes of the temperature rows in events, for example code
            /// 48 under 0x1E and code 50 under 0x1F; both of those rows name SYS_MSG either way.
            /// </summary>
            High_temperature = 0x1E,
            Low_temperature = 0x1F
        };

        /// <summary>
        /// Expander type bytes (the function byte of an expander's name answer), as in
        /// expanderTypes; INT_OR_EX..INT_ERMM and INT_EKM4 are the kinds that drive a door.
        /// </summary>
        internal enum Expanders : byte
        {
            INT_OR_EX = 0x08,
            INT_SZ_SZK = 0x09,
            CA_64_DR = 0x0a,
            INT_ERMM = 0x0b,
            INT_EKM4 = 0x13
        };

        /// <summary>
        /// Expected answer length per command as (normal, longer) byte counts; GetAnswerLength
        /// picks Item1 or Item2 by its flag. Most rows repeat one number. The zone and output reads
        /// use 16 or 32 bytes, the zone and output controls 24 or 40, open door 32 or 48, and
        /// CMD_GET_ALL_STATES 5 or 6. Lengths are stored as byte, so a value above 255 cannot be
        /// entered.
        /// </summary>
        private static Dictionary<Commands, Tuple<byte, byte>> answerToLength = new Dictionary<Commands, Tuple<byte, byte>>();
        /// <summary>
        /// Per status command: Item1 the object type (SATEL2_ZONE, SATEL2_GROUP, SATEL2_RELAY or
        /// SATEL2_DOOR), Item2 and Item3 a pair of event names, Item4 a state name. Item2 and Item3
        /// are filled for zone violation, output state and partitions with violated zones and are
        /// null in the other rows; an all-null row marks a command that is known but yields
        /// nothing.
        /// </summary>
        private static Dictionary<Commands, Tuple<string, string, string, string>> eventsAndStates = new Dictionary<Commands, Tuple<string, string, string, string>>();
        /// <summary>
        /// Event code to (kind byte, occurrence name, restore name). GetEventNameByEventCode
        /// returns Item2 or Item3. The kind byte uses the Events numbering (0x01 is
        /// Events.ZONE_ALARM, 0x1E is Events.High_temperature), and keys are plain ints up to 1023,
        /// not Commands values.
        /// </summary>
        private static Dictionary<int, Tuple<byte, string, string>> events = new Dictionary<int, Tuple<byte, string, string>>();
        /// <summary>
        /// Answer code to resource text; filled for each named AnswerCodes member and read through
        /// GetTextOfAnswer.
        /// </summary>
        private static Dictionary<AnswerCodes, string> answerCodesText = new Dictionary<AnswerCodes, string>();
        /// <summary>
        /// Maps an (object type, action name) pair to the command that performs it. Tuple compares
        /// its items by value, so a freshly built Tuple with equal strings finds the entry; the
        /// strings must match exactly, case included.
        /// </summary>
        private static Dictionary<Tuple<string, string>, Commands> reactsToCommand = new Dictionary<Tuple<string, string>, Commands>();
        /// <summary>
        /// Type-byte-to-text tables for partitions, zone reactions, output functions, expander
        /// modules and keypad modules. Their getters fall back to a resource text when the byte is
        /// absent; zoneReacts uses UNKNOWN2 and the others UNKNOWN.
        /// </summary>
        private static Dictionary<byte, string> groupTypes = new Dictionary<byte, string>();
        private static Dictionary<byte, string> zoneReacts = new Dictionary<byte, string>();
        private static Dictionary<byte, string> outputTypes = new Dictionary<byte, string>();
        private static Dictionary<byte, string> expanderTypes = new Dictionary<byte, string>();
        private static Dictionary<byte, string> LCDTypes = new Dictionary<byte, string>();
        /// <summary>
        /// User capacity per panel type, returned by GetMaxUsers with 240 for types not listed.
        /// </summary>
        private static Dictionary<Panel.PanelType, int> MaxUsers = new Dictionary<Panel.PanelType, int>();


        /// <summary>
        /// Runs once, before the first access to any Proto member, and fills every table.
        /// Dictionary.Add throws ArgumentException on a repeated key; thrown here, that becomes a
        /// TypeInitializationException and leaves the whole class unusable for the rest of the
        /// process, so each new row needs a key not used yet. Resource texts are fetched here once
        /// and stored as strings, and the tables do not read the resources again.
        /// </summary>
        static Proto()
        {
            // Zone reads: 0x10 (16) bytes normally and 0x20 (32) when the longer answer is
            // awaited; BytesToBitesList turns these into 128 or 256 flags.
            answerToLength.Add(Commands.CMD_zones_violation, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_tamper, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_alarm, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_tamper_alarm, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_alarm_memory, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_tamper_alarm_memory, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_bypass, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_NO_VIOLATION_trouble, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_LONG_VIOLATION_trouble, new Tuple<byte, byte>(0x10, 0x20));
            // Partition reads are four bytes in both modes, so the waitingLongerAnswer flag makes
            // no difference for them.
            answerToLength.Add(Commands.CMD_armed_partitions_SUPPRESSED, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_armed_partitions_REALLY, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_armed_in_mode_2, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_armed_in_mode_3, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_with_1st_code_entered, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_entry_time, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_exit_time_more_than_10s, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_exit_time_less_than_10s, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_temporary_blocked, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_blocked_for_guard_round, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_alarm, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_fire_alarm, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_alarm_memory, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_fire_alarm_memory, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_outputs_state, new Tuple<byte, byte>(0x10, 0x20));
            // Door reads take eight bytes in both modes, which BytesToBitesList expands to 64
            // flags.
            answerToLength.Add(Commands.CMD_doors_opened, new Tuple<byte, byte>(0x08, 0x08));
            answerToLength.Add(Commands.CMD_doors_opened_long, new Tuple<byte, byte>(0x08, 0x08));
            answerToLength.Add(Commands.CMD_RTC_and_basic_status_bits, new Tuple<byte, byte>(0x09, 0x09));
            // A troubles part and its memory twin do not always share a length: part 2 is 0x1A
            // (26) but memory part 2 is 0x27 (39), and part 5 is 0x1F (31) against 0x30 (48), so
            // each must be looked up by its own command.
            answerToLength.Add(Commands.CMD_troubles_part_1, new Tuple<byte, byte>(0x2F, 0x2F));
            answerToLength.Add(Commands.CMD_troubles_part_2, new Tuple<byte, byte>(0x1A, 0x1A));
            answerToLength.Add(Commands.CMD_troubles_part_3, new Tuple<byte, byte>(0x3C, 0x3C));
            answerToLength.Add(Commands.CMD_troubles_part_4, new Tuple<byte, byte>(0x1E, 0x1E));
            answerToLength.Add(Commands.CMD_troubles_part_5, new Tuple<byte, byte>(0x1F, 0x1F));
            answerToLength.Add(Commands.CMD_troubles_memory_part_1, new Tuple<byte, byte>(0x2F, 0x2F));
            answerToLength.Add(Commands.CMD_troubles_memory_part_2, new Tuple<byte, byte>(0x27, 0x27));
            answerToLength.Add(Commands.CMD_troubles_memory_part_3, new Tuple<byte, byte>(0x3C, 0x3C));
            answerToLength.Add(Commands.CMD_troubles_memory_part_4, new Tuple<byte, byte>(0x1E, 0x1E));
            answerToLength.Add(Commands.CMD_troubles_memory_part_5, new Tuple<byte, byte>(0x30, 0x30));
            answerToLength.Add(Commands.CMD_partitions_with_violated_zones, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_zones_isolate, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_partitions_with_verified_alarms, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_zones_masked, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_zones_masked_memory, new Tuple<byte, byte>(0x10, 0x20));
            answerToLength.Add(Commands.CMD_partitions_armed_in_mode_1, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_partitions_with_warning_alarms, new Tuple<byte, byte>(0x04, 0x04));
            answerToLength.Add(Commands.CMD_troubles_part_6, new Tuple<byte, byte>(0x2D, 0x2D));
            answerToLength.Add(Commands.CMD_troubles_part_7, new Tuple<byte, byte>(0x2F, 0x2F));
            answerToLength.Add(Commands.CMD_troubles_memory_part_6, new Tuple<byte, byte>(0x2D, 0x2D));
            answerToLength.Add(Commands.CMD_troubles_memory_part_7, new Tuple<byte, byte>(0x30, 0x30));
            answerToLength.Add(Commands.CMD_INT_RS_ETHM_1_module_version, new Tuple<byte, byte>(0x0c, 0x0c));
            answerToLength.Add(Commands.CMD_read_zone_temperature, new Tuple<byte, byte>(0x03, 0x03));
            answerToLength.Add(Commands.CMD_INTEGRA_version, new Tuple<byte, byte>(0x0e, 0x0e));
            // CMD_GET_ALL_STATES is the only row outside the zone, output and control commands
            // whose two lengths differ: 5 normally, 6 when the longer answer is awaited.
            answerToLength.Add(Commands.CMD_GET_ALL_STATES, new Tuple<byte, byte>(0x05, 0x06));

            // Arm, disarm, clear-alarm and force-arm answers are 0x0C (12) bytes in both modes.
            answerToLength.Add(Commands.CMD_Arm_in_mode_0, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Arm_in_mode_1, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Arm_in_mode_2, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Arm_in_mode_3, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Disarm, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Clear_alarm, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Force_arm_in_mode_0, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Force_arm_in_mode_1, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Force_arm_in_mode_2, new Tuple<byte, byte>(0x0C, 0x0C));
            answerToLength.Add(Commands.CMD_Force_arm_in_mode_3, new Tuple<byte, byte>(0x0C, 0x0C));
            // Zone and output controls take 0x18 (24) bytes normally and 0x28 (40) with the flag;
            // open door takes 0x20 (32) or 0x30 (48).
            answerToLength.Add(Commands.CMD_Zones_bypass, new Tuple<byte, byte>(0x18, 0x28));
            answerToLength.Add(Commands.CMD_Zones_unbypass, new Tuple<byte, byte>(0x18, 0x28));
            answerToLength.Add(Commands.CMD_Outputs_on, new Tuple<byte, byte>(0x18, 0x28));
            answerToLength.Add(Commands.CMD_Outputs_off, new Tuple<byte, byte>(0x18, 0x28));
            answerToLength.Add(Commands.CMD_Open_door, new Tuple<byte, byte>(0x20, 0x30));
            answerToLength.Add(Commands.CMD_Clear_trouble_memory, new Tuple<byte, byte>(0x08, 0x08));
            // CMD_Result has a one-byte length in both modes, the smallest entry in the table.
            answerToLength.Add(Commands.CMD_Result, new Tuple<byte, byte>(0x01, 0x01));
            // Setting the clock expects 0x16 (22) bytes in both modes.
            answerToLength.Add(Commands.CMD_Set_RTC_clock, new Tuple<byte, byte>(0x16, 0x16));
            answerToLength.Add(Commands.CMD_Zones_isolate, new Tuple<byte, byte>(0x18, 0x28));
            answerToLength.Add(Commands.CMD_Outputs_switch, new Tuple<byte, byte>(0x18, 0x28));
            answerToLength.Add(Commands.CMD_Read_device_name, new Tuple<byte, byte>(0x13, 0x13));
            answerToLength.Add(Commands.CMD_Enter_1st_code, new Tuple<byte, byte>(0x0f, 0x0f));
            answerToLength.Add(Commands.CMD_Read_event, new Tuple<byte, byte>(0x0e, 0x0e));
            answerToLength.Add(Commands.CMD_Get_event_text, new Tuple<byte, byte>(0x33, 0x33));
            answerToLength.Add(Commands.CMD_READ_SELF_INFO, new Tuple<byte, byte>(0x1D, 0x1D));
            answerToLength.Add(Commands.CMD_READ_USER, new Tuple<byte, byte>(0x1C, 0x1C));
            // CMD_READ_USER_LIST is the largest entry, 0x3D (61) bytes; no row reaches 0xFF, so
            // the 0xFF fallback of GetAnswerLength is never a real length.
            answerToLength.Add(Commands.CMD_READ_USER_LIST, new Tuple<byte, byte>(0x3D, 0x3D));
            answerToLength.Add(Commands.CMD_READ_USER_LOCKS, new Tuple<byte, byte>(0x09, 0x09));
            answerToLength.Add(Commands.CMD_MANAGE_CARD, new Tuple<byte, byte>(0x04, 0x04));



            // Zone violation is one of the three rows with event names: VIOLATION when set,
            // VIOLATION_END when cleared, and VIOLATION as the state.
            eventsAndStates.Add(Commands.CMD_zones_violation, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", "VIOLATION", "VIOLATION_END", "VIOLATION"));
            // The remaining zone rows carry only a state name in Item4; Item2 and Item3 are null,
            // so a caller reading event names from these rows gets null.
            eventsAndStates.Add(Commands.CMD_zones_tamper, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "TAMPER"));
            eventsAndStates.Add(Commands.CMD_zones_alarm, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "ALARM"));
            eventsAndStates.Add(Commands.CMD_zones_tamper_alarm, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "TAMPER_ALARM"));
            eventsAndStates.Add(Commands.CMD_zones_alarm_memory, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "ALARM_MEM"));
            eventsAndStates.Add(Commands.CMD_zones_tamper_alarm_memory, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "TAMPER_ALARM_MEM"));
            eventsAndStates.Add(Commands.CMD_zones_bypass, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "BYPASS"));
            eventsAndStates.Add(Commands.CMD_zones_NO_VIOLATION_trouble, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "NO_VIOLATION"));
            eventsAndStates.Add(Commands.CMD_zones_LONG_VIOLATION_trouble, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "LONG_VIOLATION"));

            // Five arming reads (SUPPRESSED, REALLY and modes 1, 2 and 3) share the state ARM, and
            // both blocking reads share DISARM, so the state name alone does not tell which
            // command reported it.
            eventsAndStates.Add(Commands.CMD_armed_partitions_SUPPRESSED, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ARM"));
            eventsAndStates.Add(Commands.CMD_armed_partitions_REALLY, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ARM"));
            eventsAndStates.Add(Commands.CMD_partitions_armed_in_mode_2, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ARM"));
            eventsAndStates.Add(Commands.CMD_partitions_armed_in_mode_3, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ARM"));
            eventsAndStates.Add(Commands.CMD_partitions_with_1st_code_entered, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "1ST_CODE"));
            eventsAndStates.Add(Commands.CMD_partitions_entry_time, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "WITH_ENTRY_TIME"));
            eventsAndStates.Add(Commands.CMD_partitions_exit_time_more_than_10s, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "EXIT_TIME_M10"));
            eventsAndStates.Add(Commands.CMD_partitions_exit_time_less_than_10s, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "EXIT_TIME_L10"));
            eventsAndStates.Add(Commands.CMD_partitions_temporary_blocked, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "DISARM"));
            eventsAndStates.Add(Commands.CMD_partitions_blocked_for_guard_round, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "DISARM"));
            eventsAndStates.Add(Commands.CMD_partitions_alarm, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ALARM"));
            eventsAndStates.Add(Commands.CMD_partitions_fire_alarm, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "FIRE_ALARM"));
            eventsAndStates.Add(Commands.CMD_partitions_alarm_memory, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ALARM_MEM"));
            eventsAndStates.Add(Commands.CMD_partitions_fire_alarm_memory, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "FIRE_ALARM_MEM"));

            // Output state is the relay row with event names: ON when set, OFF when cleared, ON as
            // the state.
            eventsAndStates.Add(Commands.CMD_outputs_state, new Tuple<string, string, string, string>(
                    "SATEL2_RELAY", "ON", "OFF", "ON"));
            // Both door reads use SATEL2_DOOR; OPEN and OPEN_LONG are state names only, with null
            // event names.
            eventsAndStates.Add(Commands.CMD_doors_opened, new Tuple<string, string, string, string>(
                    "SATEL2_DOOR", null, null, "OPEN"));
            eventsAndStates.Add(Commands.CMD_doors_opened_long, new Tuple<string, string, string, string>(
                    "SATEL2_DOOR", null, null, "OPEN_LONG"));

            // Partitions with violated zones carry VIOLATED_ZONES and VIOLATED_ZONES_END, the
            // third row with Item2 and Item3 filled.
            eventsAndStates.Add(Commands.CMD_partitions_with_violated_zones, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", "VIOLATED_ZONES", "VIOLATED_ZONES_END", "VIOLATED_ZONES"));
            eventsAndStates.Add(Commands.CMD_zones_isolate, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "ISOLATED"));
            eventsAndStates.Add(Commands.CMD_partitions_with_verified_alarms, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ALARMS_VERIFIED"));
            eventsAndStates.Add(Commands.CMD_zones_masked, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "MASKED"));
            eventsAndStates.Add(Commands.CMD_zones_masked_memory, new Tuple<string, string, string, string>(
                    "SATEL2_ZONE", null, null, "MASKED_MEM"));
            eventsAndStates.Add(Commands.CMD_partitions_armed_in_mode_1, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "ARM"));
            eventsAndStates.Add(Commands.CMD_partitions_with_warning_alarms, new Tuple<string, string, string, string>(
                    "SATEL2_GROUP", null, null, "WARNING_ALARMS"));

            // ignoring (skip from saving)
            eventsAndStates.Add(Commands.CMD_troubles_part_1, new Tuple<string, string, string, string>(null, null, null, null));
            // Troubles parts 2-7 follow part 1 with all-null rows. The troubles memory parts get
            // no row, so TryGetEventsByCommand returns false for them but true, with four nulls,
            // for these seven.
            eventsAndStates.Add(Commands.CMD_troubles_part_2, new Tuple<string, string, string, string>(null, null, null, null));
            eventsAndStates.Add(Commands.CMD_troubles_part_3, new Tuple<string, string, string, string>(null, null, null, null));
            eventsAndStates.Add(Commands.CMD_troubles_part_4, new Tuple<string, string, string, string>(null, null, null, null));
            eventsAndStates.Add(Commands.CMD_troubles_part_5, new Tuple<string, string, string, string>(null, null, null, null));
            eventsAndStates.Add(Commands.CMD_troubles_part_6, new Tuple<string, string, string, string>(null, null, null, null));
            eventsAndStates.Add(Commands.CMD_troubles_part_7, new Tuple<string, string, string, string>(null, null, null, null));



            // Kind 0x00 rows (Events.SYSTEM_EVENT). Most name SYS_MSG in both directions; code 68
            // reports CLOCK_SETED on occurrence and SYS_MSG on restore.
            events.Add(30, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(31, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(33, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(34, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(41, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(42, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(68, new Tuple<byte, string, string>(0x00, "CLOCK_SETED", "SYS_MSG"));
            events.Add(75, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(88, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(90, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(91, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(303, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(306, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(350, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(351, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(411, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(412, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(413, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(602, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(621, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(622, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(623, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(998, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(999, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(1004, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));
            events.Add(1022, new Tuple<byte, string, string>(0x00, "SYS_MSG", "SYS_MSG"));

            // Kind 0x01 rows (Events.ZONE_ALARM). Example: code 99 gives VIOLATION, or
            // VIOLATION_END with restore; code 408 gives DISARM, and with restore ARM, so for
            // these rows the restore name is the opposite state.
            events.Add(39, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(53, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(66, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(67, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(77, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(83, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(84, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(92, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(93, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(94, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(97, new Tuple<byte, string, string>(0x01, "LONG_VIOLATION", "L_VIOLATION_END"));
            events.Add(98, new Tuple<byte, string, string>(0x01, "NO_VIOLATION", "NO_VIOLATION_END"));
            events.Add(99, new Tuple<byte, string, string>(0x01, "VIOLATION", "VIOLATION_END"));
            events.Add(100, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(101, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(110, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(111, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(112, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(113, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(114, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(115, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(116, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(117, new Tuple<byte, string, string>(0x01, "FIRE_ALARM", "FIRE_ALARM_END"));
            events.Add(120, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(122, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(123, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(130, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(131, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(132, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(133, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(134, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(135, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(136, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(137, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(139, new Tuple<byte, string, string>(0x01, "ALARMS_VERIFIED", "SYS_MSG"));
            events.Add(144, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(145, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(150, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(151, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(152, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(153, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(154, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(155, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(156, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(157, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(158, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(159, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(161, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(162, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(163, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(200, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(201, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(202, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(203, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(204, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(205, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(206, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(220, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(312, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(370, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(373, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(380, new Tuple<byte, string, string>(0x01, "MASKED", "MASKED_END"));
            events.Add(383, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(388, new Tuple<byte, string, string>(0x01, "MASKED", "MASKED_END"));
            // Codes 408, 409 and 442 under this kind pair DISARM with ARM, the same pair used for
            // the kind 0x02 arming rows below.
            events.Add(408, new Tuple<byte, string, string>(0x01, "DISARM", "ARM"));
            events.Add(409, new Tuple<byte, string, string>(0x01, "DISARM", "ARM"));
            events.Add(423, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            events.Add(442, new Tuple<byte, string, string>(0x01, "DISARM", "ARM"));
            events.Add(461, new Tuple<byte, string, string>(0x01, "ALARM", "ALARM_END"));
            // Codes 570-575 and 991 share BYPASSES and UNBYPASSES, so several event codes resolve
            // to one name pair.
            events.Add(570, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(571, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(572, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(573, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(574, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(575, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(611, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(612, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(613, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(614, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(615, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(984, new Tuple<byte, string, string>(0x01, "TAMPER_ALARM", "TAMPER_ALARM_END"));
            events.Add(986, new Tuple<byte, string, string>(0x01, "WARNING_ALARM", "SYS_MSG"));
            events.Add(988, new Tuple<byte, string, string>(0x01, "SYS_MSG", "SYS_MSG"));
            events.Add(991, new Tuple<byte, string, string>(0x01, "BYPASSES", "UNBYPASSES"));
            events.Add(1000, new Tuple<byte, string, string>(0x01, "TROUBLE", "TROUBLE_END"));
            events.Add(1007, new Tuple<byte, string, string>(0x01, "EXIT_TIME", "EXIT_TIME_END"));

            // Kind 0x02 rows (Events.ARMING_USER): the arming rows use DISARM and ARM; 1001 and
            // 1003 name FORCED_ARMING and ARMING_ABORTED and restore to SYS_MSG.
            events.Add(26, new Tuple<byte, string, string>(0x02, "SYS_MSG", "SYS_MSG"));
            events.Add(37, new Tuple<byte, string, string>(0x02, "1_CODE_ENTER", "SYS_MSG"));
            events.Add(45, new Tuple<byte, string, string>(0x02, "1_CODE_CANCELLED", "SYS_MSG"));
            events.Add(87, new Tuple<byte, string, string>(0x02, "TEMP_BLOCKED", "TEMP_BLOCKED_END"));
            events.Add(121, new Tuple<byte, string, string>(0x02, "ALARM", "ALARM_END"));
            events.Add(400, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(401, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(402, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(404, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(405, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(406, new Tuple<byte, string, string>(0x02, "ALARM_CLEARD", "SYS_MSG"));
            events.Add(407, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(441, new Tuple<byte, string, string>(0x02, "DISARM", "ARM"));
            events.Add(454, new Tuple<byte, string, string>(0x02, "SYS_MSG", "SYS_MSG"));
            events.Add(458, new Tuple<byte, string, string>(0x02, "SYS_MSG", "SYS_MSG"));
            events.Add(604, new Tuple<byte, string, string>(0x02, "SYS_MSG", "SYS_MSG"));
            events.Add(607, new Tuple<byte, string, string>(0x02, "SYS_MSG", "SYS_MSG"));
            events.Add(987, new Tuple<byte, string, string>(0x02, "WARNING_ALARM_CLEARED", "SYS_MSG"));
            events.Add(1001, new Tuple<byte, string, string>(0x02, "FORCED_ARMING", "SYS_MSG"));
            events.Add(1003, new Tuple<byte, string, string>(0x02, "ARMING_ABORTED", "SYS_MSG"));
            events.Add(1008, new Tuple<byte, string, string>(0x02, "EXIT_TIME", "EXIT_TIME_END"));

            // Kind 0x03 rows. Codes 27, 28, 86, 421 and 422 use the same name in both directions,
            // so a restored event cannot be told apart from an occurrence by its name.
            events.Add(2, new Tuple<byte, string, string>(0x03, "SYS_MSG", "SYS_MSG"));
            events.Add(27, new Tuple<byte, string, string>(0x03, "BREAKING_USER_CODE", "BREAKING_USER_CODE"));
            events.Add(28, new Tuple<byte, string, string>(0x03, "USER_CODE_BROKEN", "USER_CODE_BROKEN"));
            events.Add(38, new Tuple<byte, string, string>(0x03, "SYS_MSG", "SYS_MSG"));
            events.Add(86, new Tuple<byte, string, string>(0x03, "ACCESS_OUT1", "ACCESS_OUT1"));
            events.Add(421, new Tuple<byte, string, string>(0x03, "ACCESS_DENIED", "ACCESS_DENIED"));
            events.Add(422, new Tuple<byte, string, string>(0x03, "ACCESS_IN", "ACCESS_IN"));
            events.Add(462, new Tuple<byte, string, string>(0x03, "SYS_MSG", "SYS_MSG"));
            events.Add(995, new Tuple<byte, string, string>(0x03, "SYS_MSG", "SYS_MSG"));
            events.Add(996, new Tuple<byte, string, string>(0x03, "SYS_MSG", "SYS_MSG"));
            events.Add(1019, new Tuple<byte, string, string>(0x03, "SYS_MSG", "SYS_MSG"));

            // Kind 0x04 rows (Events.GROUP_ALARM). TROUBLE rows here restore to SYS_MSG, unlike
            // code 1000 under kind 0x01, which restores to TROUBLE_END.
            events.Add(19, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(32, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(51, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(64, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(65, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(78, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(85, new Tuple<byte, string, string>(0x04, "ALARM", "SYS_MSG"));
            events.Add(89, new Tuple<byte, string, string>(0x04, "OPENED_LONG", "OPENED_LONG_CLOSED"));
            events.Add(300, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(301, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(302, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(305, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(339, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(344, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(627, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(628, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(801, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(802, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(803, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(804, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(805, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));
            events.Add(979, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(980, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(990, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(997, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(1002, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(1006, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(1014, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(1015, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(1020, new Tuple<byte, string, string>(0x04, "TROUBLE", "SYS_MSG"));
            events.Add(1021, new Tuple<byte, string, string>(0x04, "SYS_MSG", "SYS_MSG"));

            events.Add(44, new Tuple<byte, string, string>(0x05, "1_CODE_EXPIRED", "SYS_MSG"));
            events.Add(126, new Tuple<byte, string, string>(0x05, "ALARM", "SYS_MSG"));

            // Kind 0x06 rows (Events.ZONE_ALARM_RESET). Codes 8-13 name USER_FUNCTIONS in both
            // directions; code 5 gives ZONES_RESET, and with restore SYS_MSG.
            events.Add(1, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(3, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(4, new Tuple<byte, string, string>(0x06, "ZONES_BYPASSES", "SYS_MSG"));
            events.Add(5, new Tuple<byte, string, string>(0x06, "ZONES_RESET", "SYS_MSG"));
            events.Add(6, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(7, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(8, new Tuple<byte, string, string>(0x06, "USER_FUNCTIONS", "USER_FUNCTIONS"));
            events.Add(9, new Tuple<byte, string, string>(0x06, "USER_FUNCTIONS", "USER_FUNCTIONS"));
            events.Add(10, new Tuple<byte, string, string>(0x06, "USER_FUNCTIONS", "USER_FUNCTIONS"));
            events.Add(11, new Tuple<byte, string, string>(0x06, "USER_FUNCTIONS", "USER_FUNCTIONS"));
            events.Add(12, new Tuple<byte, string, string>(0x06, "USER_FUNCTIONS", "USER_FUNCTIONS"));
            events.Add(13, new Tuple<byte, string, string>(0x06, "USER_FUNCTIONS", "USER_FUNCTIONS"));
            events.Add(14, new Tuple<byte, string, string>(0x06, "BREAKING_USER_CODE", "SYS_MSG"));
            events.Add(15, new Tuple<byte, string, string>(0x06, "USER_CODE_BROKEN", "SYS_MSG"));
            events.Add(16, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(17, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(18, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(20, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(21, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(22, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(23, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(24, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(40, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(43, new Tuple<byte, string, string>(0x06, "GUARD_ROUND", "SYS_MSG"));
            events.Add(52, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(62, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(63, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(69, new Tuple<byte, string, string>(0x06, "TROUBLES_MEMORY_CLEARED", "SYS_MSG"));
            events.Add(70, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(71, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(72, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(74, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(76, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(601, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(625, new Tuple<byte, string, string>(0x06, "SET_CLOCK", "SYS_MSG"));
            events.Add(800, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(981, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(982, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(983, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(992, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(993, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(994, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(1005, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(1012, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(1013, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(1016, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));
            events.Add(1023, new Tuple<byte, string, string>(0x06, "SYS_MSG", "SYS_MSG"));

            events.Add(29, new Tuple<byte, string, string>(0x07, "SYS_MSG", "SYS_MSG"));
            events.Add(36, new Tuple<byte, string, string>(0x07, "SYS_MSG", "SYS_MSG"));
            events.Add(46, new Tuple<byte, string, string>(0x07, "SYS_MSG", "SYS_MSG"));
            events.Add(989, new Tuple<byte, string, string>(0x07, "SYS_MSG", "SYS_MSG"));

            events.Add(330, new Tuple<byte, string, string>(0x08, "SYS_MSG", "SYS_MSG"));

            events.Add(79, new Tuple<byte, string, string>(0x09, "SYS_MSG", "SYS_MSG"));
            events.Add(80, new Tuple<byte, string, string>(0x09, "SYS_MSG", "SYS_MSG"));
            events.Add(81, new Tuple<byte, string, string>(0x09, "SYS_MSG", "SYS_MSG"));
            events.Add(82, new Tuple<byte, string, string>(0x09, "SYS_MSG", "SYS_MSG"));
            events.Add(1017, new Tuple<byte, string, string>(0x09, "SYS_MSG", "SYS_MSG"));
            events.Add(1018, new Tuple<byte, string, string>(0x09, "SYS_MSG", "SYS_MSG"));

            events.Add(47, new Tuple<byte, string, string>(0x0A, "SYS_MSG", "SYS_MSG"));

            events.Add(143, new Tuple<byte, string, string>(0x0B, "ALARM", "ALARM_END"));
            events.Add(333, new Tuple<byte, string, string>(0x0B, "TROUBLE", "TROUBLE_END"));

            events.Add(95, new Tuple<byte, string, string>(0x0C, "TROUBLE", "TROUBLE_END"));
            events.Add(96, new Tuple<byte, string, string>(0x0C, "SYS_MSG", "SYS_MSG"));

            // Code 73 is the only row with kind 0x0D; it names DOOR_OPENED in both directions.
            events.Add(73, new Tuple<byte, string, string>(0x0D, "DOOR_OPENED", "DOOR_OPENED"));

            events.Add(1009, new Tuple<byte, string, string>(0x0E, "SYS_MSG", "SYS_MSG"));
            events.Add(1010, new Tuple<byte, string, string>(0x0E, "SYS_MSG", "SYS_MSG"));
            events.Add(1011, new Tuple<byte, string, string>(0x0E, "SYS_MSG", "SYS_MSG"));

            // Kind 0x0F rows: code 403 follows the DISARM/ARM pair and 985 names EXIT_TIME,
            // restoring to SYS_MSG.
            events.Add(403, new Tuple<byte, string, string>(0x0F, "DISARM", "ARM"));
            events.Add(985, new Tuple<byte, string, string>(0x0F, "EXIT_TIME", "SYS_MSG"));

            // Kind 0x1E and 0x1F rows are the temperature kinds of the Events enum; every row
            // under them names SYS_MSG both ways.
            events.Add(48, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(49, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(54, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(55, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(56, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(57, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(58, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(59, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(60, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));
            events.Add(61, new Tuple<byte, string, string>(0x1E, "SYS_MSG", "SYS_MSG"));

            events.Add(50, new Tuple<byte, string, string>(0x1F, "SYS_MSG", "SYS_MSG"));

            // Codes 381 and 384 use kind 0x20, the highest kind byte in the table.
            events.Add(381, new Tuple<byte, string, string>(0x20, "SYS_MSG", "SYS_MSG"));
            events.Add(384, new Tuple<byte, string, string>(0x20, "SYS_MSG", "SYS_MSG"));

            // Each of the twelve named AnswerCodes members gets a text here, so GetTextOfAnswer
            // falls back only for byte values with no member.
            answerCodesText.Add(AnswerCodes.ANS_OK, Satel2Run.Properties.Resources.ANS_OK);
            answerCodesText.Add(AnswerCodes.ANS_Requesting_user_code_not_found, Satel2Run.Properties.Resources.ANS_Requesting_user_code_not_found);
            answerCodesText.Add(AnswerCodes.ANS_No_access, Satel2Run.Properties.Resources.ANS_No_access);
            answerCodesText.Add(AnswerCodes.ANS_Selected_user_does_not_exist, Satel2Run.Properties.Resources.ANS_Selected_user_does_not_exist);
            answerCodesText.Add(AnswerCodes.ANS_Selected_user_already_exists, Satel2Run.Properties.Resources.ANS_Selected_user_already_exists);
            answerCodesText.Add(AnswerCodes.ANS_Wrong_code_or_code_already_exists, Satel2Run.Properties.Resources.ANS_Wrong_code_or_code_already_exists);
            answerCodesText.Add(AnswerCodes.ANS_Telephone_code_already_exists, Satel2Run.Properties.Resources.ANS_Telephone_code_already_exists);
            answerCodesText.Add(AnswerCodes.ANS_Changed_code_is_the_same, Satel2Run.Properties.Resources.ANS_Changed_code_is_the_same);
            answerCodesText.Add(AnswerCodes.ANS_Other_error, Satel2Run.Properties.Resources.ANS_Other_error);
            answerCodesText.Add(AnswerCodes.ANS_Can_not_arm_but_can_use_force_arm, Satel2Run.Properties.Resources.ANS_Can_not_arm_but_can_use_force_arm);
            answerCodesText.Add(AnswerCodes.ANS_Can_not_arm, Satel2Run.Properties.Resources.ANS_Can_not_arm);
            answerCodesText.Add(AnswerCodes.ANS_Command_accepted, Satel2Run.Properties.Resources.ANS_Command_accepted);


            // Group arming: ARMING and FORCE_ARMING map to mode 0, and the _1, _2 and _3 suffixes
            // to modes 1-3.
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "ARMING"), Commands.CMD_Arm_in_mode_0);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "ARMING_1"), Commands.CMD_Arm_in_mode_1);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "ARMING_2"), Commands.CMD_Arm_in_mode_2);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "ARMING_3"), Commands.CMD_Arm_in_mode_3);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "DISARMING"), Commands.CMD_Disarm);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "CLEAR_ALARM"), Commands.CMD_Clear_alarm);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "FORCE_ARMING"), Commands.CMD_Force_arm_in_mode_0);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "FORCE_ARMING_1"), Commands.CMD_Force_arm_in_mode_1);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "FORCE_ARMING_2"), Commands.CMD_Force_arm_in_mode_2);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "FORCE_ARMING_3"), Commands.CMD_Force_arm_in_mode_3);
            // These three rows share one command; the action string itself must later go through
            // Get1stCodeAction to choose arm, disarm or cancel.
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "1ST_CODE_ARM"), Commands.CMD_Enter_1st_code);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "1ST_CODE_DISARM"), Commands.CMD_Enter_1st_code);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_GROUP", "1ST_CODE_CANCEL"), Commands.CMD_Enter_1st_code);

            // Relay actions. OPEN_DOOR appears both here and under SATEL2_DOOR; the keys differ in
            // their first item, so both can map to CMD_Open_door without a duplicate-key error.
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_RELAY", "MAKE_ON"), Commands.CMD_Outputs_on);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_RELAY", "MAKE_OFF"), Commands.CMD_Outputs_off);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_RELAY", "SWITCH"), Commands.CMD_Outputs_switch);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_RELAY", "OPEN_DOOR"), Commands.CMD_Open_door);

            reactsToCommand.Add(new Tuple<string, string>("SATEL2_ZONE", "BYPASSING"), Commands.CMD_Zones_bypass);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_ZONE", "UNBYPASSING"), Commands.CMD_Zones_unbypass);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2_ZONE", "ISOLATING"), Commands.CMD_Zones_isolate);

            // Panel-wide actions use the bare SATEL2 type: HANDLE_TROUBLE clears trouble memory,
            // SET_CLOCK sets the clock and READ_CONFIG reads a device name.
            reactsToCommand.Add(new Tuple<string, string>("SATEL2", "HANDLE_TROUBLE"), Commands.CMD_Clear_trouble_memory);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2", "SET_CLOCK"), Commands.CMD_Set_RTC_clock);
            reactsToCommand.Add(new Tuple<string, string>("SATEL2", "READ_CONFIG"), Commands.CMD_Read_device_name);

            reactsToCommand.Add(new Tuple<string, string>("SATEL2_DOOR", "OPEN_DOOR"), Commands.CMD_Open_door);


            // Keys 0x00-0x08 match the GroupType values one to one.
            groupTypes.Add(0x00, Satel2Run.Properties.Resources.Normal);
            groupTypes.Add(0x01, Satel2Run.Properties.Resources.Lock_on_time);
            groupTypes.Add(0x02, Satel2Run.Properties.Resources.Depends_and);
            groupTypes.Add(0x03, Satel2Run.Properties.Resources.Depends_or);
            groupTypes.Add(0x04, Satel2Run.Properties.Resources.According_timer_1_32);
            groupTypes.Add(0x05, Satel2Run.Properties.Resources.According_timer_33_64);
            groupTypes.Add(0x06, Satel2Run.Properties.Resources.Control_by_timer_1_32);
            groupTypes.Add(0x07, Satel2Run.Properties.Resources.Control_by_timer_33_64);
            groupTypes.Add(0x08, Satel2Run.Properties.Resources.Vault);

            // zoneReacts covers every byte 0x00-0x60, 97 rows; a byte above 0x60 gets UNKNOWN2
            // from GetZoneReactText.
            zoneReacts.Add(0x00, Satel2Run.Properties.Resources.ZoneReacts_0);
            zoneReacts.Add(0x01, Satel2Run.Properties.Resources.ZoneReacts_1);
            zoneReacts.Add(0x02, Satel2Run.Properties.Resources.ZoneReacts_2);
            zoneReacts.Add(0x03, Satel2Run.Properties.Resources.ZoneReacts_3);
            zoneReacts.Add(0x04, Satel2Run.Properties.Resources.ZoneReacts_4);
            zoneReacts.Add(0x05, Satel2Run.Properties.Resources.ZoneReacts_5);
            zoneReacts.Add(0x06, Satel2Run.Properties.Resources.ZoneReacts_6);
            zoneReacts.Add(0x07, Satel2Run.Properties.Resources.ZoneReacts_7);
            zoneReacts.Add(0x08, Satel2Run.Properties.Resources.ZoneReacts_8);
            zoneReacts.Add(0x09, Satel2Run.Properties.Resources.ZoneReacts_9);
            zoneReacts.Add(0x0a, Satel2Run.Properties.Resources.ZoneReacts_10);
            zoneReacts.Add(0x0b, Satel2Run.Properties.Resources.ZoneReacts_11);
            zoneReacts.Add(0x0c, Satel2Run.Properties.Resources.ZoneReacts_12);
            zoneReacts.Add(0x0d, Satel2Run.Properties.Resources.ZoneReacts_13);
            zoneReacts.Add(0x0e, Satel2Run.Properties.Resources.ZoneReacts_14);
            zoneReacts.Add(0x0f, Satel2Run.Properties.Resources.ZoneReacts_15);
            // Bytes 0x10-0x1F fill one format string with L1 to L16: byte 0x10 + n - 1 gets Ln, so
            // 0x1A (26) becomes the L11 text.
            zoneReacts.Add(0x10, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L1"));
            zoneReacts.Add(0x11, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L2"));
            zoneReacts.Add(0x12, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L3"));
            zoneReacts.Add(0x13, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L4"));
            zoneReacts.Add(0x14, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L5"));
            zoneReacts.Add(0x15, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L6"));
            zoneReacts.Add(0x16, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L7"));
            zoneReacts.Add(0x17, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L8"));
            zoneReacts.Add(0x18, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L9"));
            zoneReacts.Add(0x19, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L10"));
            zoneReacts.Add(0x1a, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L11"));
            zoneReacts.Add(0x1b, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L12"));
            zoneReacts.Add(0x1c, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L13"));
            zoneReacts.Add(0x1d, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L14"));
            zoneReacts.Add(0x1e, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L15"));
            zoneReacts.Add(0x1f, String.Format(Satel2Run.Properties.Resources.ZoneReacts_16_31, "L16"));
            zoneReacts.Add(0x20, Satel2Run.Properties.Resources.ZoneReacts_32);
            zoneReacts.Add(0x21, Satel2Run.Properties.Resources.ZoneReacts_33);
            zoneReacts.Add(0x22, Satel2Run.Properties.Resources.ZoneReacts_34);
            zoneReacts.Add(0x23, Satel2Run.Properties.Resources.ZoneReacts_35);
            zoneReacts.Add(0x24, Satel2Run.Properties.Resources.ZoneReacts_36);
            zoneReacts.Add(0x25, Satel2Run.Properties.Resources.ZoneReacts_37);
            zoneReacts.Add(0x26, Satel2Run.Properties.Resources.ZoneReacts_38);
            zoneReacts.Add(0x27, Satel2Run.Properties.Resources.ZoneReacts_39);
            zoneReacts.Add(0x28, Satel2Run.Properties.Resources.ZoneReacts_40);
            zoneReacts.Add(0x29, Satel2Run.Properties.Resources.ZoneReacts_41);
            zoneReacts.Add(0x2a, Satel2Run.Properties.Resources.ZoneReacts_42);
            zoneReacts.Add(0x2b, Satel2Run.Properties.Resources.ZoneReacts_43);
            zoneReacts.Add(0x2c, Satel2Run.Properties.Resources.ZoneReacts_44);
            zoneReacts.Add(0x2d, Satel2Run.Properties.Resources.ZoneReacts_45);
            zoneReacts.Add(0x2e, Satel2Run.Properties.Resources.ZoneReacts_46);
            zoneReacts.Add(0x2f, Satel2Run.Properties.Resources.ZoneReacts_47);
            zoneReacts.Add(0x30, Satel2Run.Properties.Resources.ZoneReacts_48);
            zoneReacts.Add(0x31, Satel2Run.Properties.Resources.ZoneReacts_49);
            zoneReacts.Add(0x32, Satel2Run.Properties.Resources.ZoneReacts_50);
            zoneReacts.Add(0x33, Satel2Run.Properties.Resources.ZoneReacts_51);
            zoneReacts.Add(0x34, Satel2Run.Properties.Resources.ZoneReacts_52);
            zoneReacts.Add(0x35, Satel2Run.Properties.Resources.ZoneReacts_53);
            zoneReacts.Add(0x36, Satel2Run.Properties.Resources.ZoneReacts_54);
            zoneReacts.Add(0x37, Satel2Run.Properties.Resources.ZoneReacts_55);
            zoneReacts.Add(0x38, Satel2Run.Properties.Resources.ZoneReacts_56);
            zoneReacts.Add(0x39, Satel2Run.Properties.Resources.ZoneReacts_57);
            zoneReacts.Add(0x3a, Satel2Run.Properties.Resources.ZoneReacts_58);
            zoneReacts.Add(0x3b, Satel2Run.Properties.Resources.ZoneReacts_59);
            zoneReacts.Add(0x3c, Satel2Run.Properties.Resources.ZoneReacts_60);
            zoneReacts.Add(0x3d, Satel2Run.Properties.Resources.ZoneReacts_61);
            zoneReacts.Add(0x3e, Satel2Run.Properties.Resources.ZoneReacts_62);
            zoneReacts.Add(0x3f, Satel2Run.Properties.Resources.ZoneReacts_63);
            // Bytes 0x40-0x4F follow the same pattern with plain numbers 1 to 16; 0x4A gets 11.
            zoneReacts.Add(0x40, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "1"));
            zoneReacts.Add(0x41, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "2"));
            zoneReacts.Add(0x42, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "3"));
            zoneReacts.Add(0x43, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "4"));
            zoneReacts.Add(0x44, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "5"));
            zoneReacts.Add(0x45, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "6"));
            zoneReacts.Add(0x46, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "7"));
            zoneReacts.Add(0x47, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "8"));
            zoneReacts.Add(0x48, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "9"));
            zoneReacts.Add(0x49, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "10"));
            zoneReacts.Add(0x4a, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "11"));
            zoneReacts.Add(0x4b, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "12"));
            zoneReacts.Add(0x4c, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "13"));
            zoneReacts.Add(0x4d, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "14"));
            zoneReacts.Add(0x4e, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "15"));
            zoneReacts.Add(0x4f, String.Format(Satel2Run.Properties.Resources.ZoneReacts_64_79, "16"));
            zoneReacts.Add(0x50, Satel2Run.Properties.Resources.ZoneReacts_80);
            zoneReacts.Add(0x51, Satel2Run.Properties.Resources.ZoneReacts_81);
            zoneReacts.Add(0x52, Satel2Run.Properties.Resources.ZoneReacts_82);
            zoneReacts.Add(0x53, Satel2Run.Properties.Resources.ZoneReacts_83);
            zoneReacts.Add(0x54, Satel2Run.Properties.Resources.ZoneReacts_84);
            zoneReacts.Add(0x55, Satel2Run.Properties.Resources.ZoneReacts_85);
            zoneReacts.Add(0x56, Satel2Run.Properties.Resources.ZoneReacts_86);
            zoneReacts.Add(0x57, Satel2Run.Properties.Resources.ZoneReacts_87);
            zoneReacts.Add(0x58, Satel2Run.Properties.Resources.ZoneReacts_88);
            zoneReacts.Add(0x59, Satel2Run.Properties.Resources.ZoneReacts_89);
            zoneReacts.Add(0x5a, Satel2Run.Properties.Resources.ZoneReacts_90);
            zoneReacts.Add(0x5b, Satel2Run.Properties.Resources.ZoneReacts_91);
            zoneReacts.Add(0x5c, Satel2Run.Properties.Resources.ZoneReacts_92);
            zoneReacts.Add(0x5d, Satel2Run.Properties.Resources.ZoneReacts_93);
            zoneReacts.Add(0x5e, Satel2Run.Properties.Resources.ZoneReacts_94);
            zoneReacts.Add(0x5f, Satel2Run.Properties.Resources.ZoneReacts_95);
            zoneReacts.Add(0x60, Satel2Run.Properties.Resources.ZoneReacts_96);

            // outputTypes covers every byte 0x00-0x7A, 123 rows; bytes from 0x7B up get UNKNOWN.
            outputTypes.Add(0x00, Satel2Run.Properties.Resources.OutputTypes_0);
            outputTypes.Add(0x01, Satel2Run.Properties.Resources.OutputTypes_1);
            outputTypes.Add(0x02, Satel2Run.Properties.Resources.OutputTypes_2);
            outputTypes.Add(0x03, Satel2Run.Properties.Resources.OutputTypes_3);
            outputTypes.Add(0x04, Satel2Run.Properties.Resources.OutputTypes_4);
            outputTypes.Add(0x05, Satel2Run.Properties.Resources.OutputTypes_5);
            outputTypes.Add(0x06, Satel2Run.Properties.Resources.OutputTypes_6);
            outputTypes.Add(0x07, Satel2Run.Properties.Resources.OutputTypes_7);
            outputTypes.Add(0x08, Satel2Run.Properties.Resources.OutputTypes_8);
            outputTypes.Add(0x09, Satel2Run.Properties.Resources.OutputTypes_9);
            outputTypes.Add(0x0a, Satel2Run.Properties.Resources.OutputTypes_10);
            outputTypes.Add(0x0b, Satel2Run.Properties.Resources.OutputTypes_11);
            outputTypes.Add(0x0c, Satel2Run.Properties.Resources.OutputTypes_12);
            outputTypes.Add(0x0d, Satel2Run.Properties.Resources.OutputTypes_13);
            outputTypes.Add(0x0e, Satel2Run.Properties.Resources.OutputTypes_14);
            outputTypes.Add(0x0f, Satel2Run.Properties.Resources.OutputTypes_15);
            outputTypes.Add(0x10, Satel2Run.Properties.Resources.OutputTypes_16);
            outputTypes.Add(0x11, Satel2Run.Properties.Resources.OutputTypes_17);
            outputTypes.Add(0x12, Satel2Run.Properties.Resources.OutputTypes_18);
            outputTypes.Add(0x13, Satel2Run.Properties.Resources.OutputTypes_19);
            outputTypes.Add(0x14, Satel2Run.Properties.Resources.OutputTypes_20);
            outputTypes.Add(0x15, Satel2Run.Properties.Resources.OutputTypes_21);
            outputTypes.Add(0x16, Satel2Run.Properties.Resources.OutputTypes_22);
            outputTypes.Add(0x17, Satel2Run.Properties.Resources.OutputTypes_23);
            outputTypes.Add(0x18, Satel2Run.Properties.Resources.OutputTypes_24);
            outputTypes.Add(0x19, Satel2Run.Properties.Resources.OutputTypes_25);
            outputTypes.Add(0x1a, Satel2Run.Properties.Resources.OutputTypes_26);
            outputTypes.Add(0x1b, Satel2Run.Properties.Resources.OutputTypes_27);
            outputTypes.Add(0x1c, Satel2Run.Properties.Resources.OutputTypes_28);
            outputTypes.Add(0x1d, Satel2Run.Properties.Resources.OutputTypes_29);
            outputTypes.Add(0x1e, Satel2Run.Properties.Resources.OutputTypes_30);
            outputTypes.Add(0x1f, Satel2Run.Properties.Resources.OutputTypes_31);
            outputTypes.Add(0x20, Satel2Run.Properties.Resources.OutputTypes_32);
            outputTypes.Add(0x21, Satel2Run.Properties.Resources.OutputTypes_33);
            outputTypes.Add(0x22, Satel2Run.Properties.Resources.OutputTypes_34);
            outputTypes.Add(0x23, Satel2Run.Properties.Resources.OutputTypes_35);
            outputTypes.Add(0x24, Satel2Run.Properties.Resources.OutputTypes_36);
            outputTypes.Add(0x25, Satel2Run.Properties.Resources.OutputTypes_37);
            outputTypes.Add(0x26, Satel2Run.Properties.Resources.OutputTypes_38);
            outputTypes.Add(0x27, Satel2Run.Properties.Resources.OutputTypes_39);
            outputTypes.Add(0x28, Satel2Run.Properties.Resources.OutputTypes_40);
            outputTypes.Add(0x29, Satel2Run.Properties.Resources.OutputTypes_41);
            outputTypes.Add(0x2a, Satel2Run.Properties.Resources.OutputTypes_42);
            outputTypes.Add(0x2b, Satel2Run.Properties.Resources.OutputTypes_43);
            outputTypes.Add(0x2c, Satel2Run.Properties.Resources.OutputTypes_44);
            outputTypes.Add(0x2d, Satel2Run.Properties.Resources.OutputTypes_45);
            outputTypes.Add(0x2e, Satel2Run.Properties.Resources.OutputTypes_46);
            outputTypes.Add(0x2f, Satel2Run.Properties.Resources.OutputTypes_47);
            outputTypes.Add(0x30, Satel2Run.Properties.Resources.OutputTypes_48_63);
            // Bytes 0x31-0x3F fill the OutputTypes_48_63 format with 1 to 15, so byte 0x30 + n
            // gets n; 0x3A gets 10.
            outputTypes.Add(0x31, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "1"));
            outputTypes.Add(0x32, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "2"));
            outputTypes.Add(0x33, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "3"));
            outputTypes.Add(0x34, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "4"));
            outputTypes.Add(0x35, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "5"));
            outputTypes.Add(0x36, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "6"));
            outputTypes.Add(0x37, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "7"));
            outputTypes.Add(0x38, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "8"));
            outputTypes.Add(0x39, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "9"));
            outputTypes.Add(0x3a, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "10"));
            outputTypes.Add(0x3b, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "11"));
            outputTypes.Add(0x3c, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "12"));
            outputTypes.Add(0x3d, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "13"));
            outputTypes.Add(0x3e, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "14"));
            outputTypes.Add(0x3f, String.Format(Satel2Run.Properties.Resources.OutputTypes_48_63, "15"));
            // Bytes 0x40-0x4F fill OutputTypes_64_79 with 1 to 16, so byte 0x3F + n gets n; 0x4F
            // gets 16.
            outputTypes.Add(0x40, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "1"));
            outputTypes.Add(0x41, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "2"));
            outputTypes.Add(0x42, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "3"));
            outputTypes.Add(0x43, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "4"));
            outputTypes.Add(0x44, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "5"));
            outputTypes.Add(0x45, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "6"));
            outputTypes.Add(0x46, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "7"));
            outputTypes.Add(0x47, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "8"));
            outputTypes.Add(0x48, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "9"));
            outputTypes.Add(0x49, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "10"));
            outputTypes.Add(0x4a, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "11"));
            outputTypes.Add(0x4b, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "12"));
            outputTypes.Add(0x4c, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "13"));
            outputTypes.Add(0x4d, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "14"));
            outputTypes.Add(0x4e, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "15"));
            outputTypes.Add(0x4f, String.Format(Satel2Run.Properties.Resources.OutputTypes_64_79, "16"));
            outputTypes.Add(0x50, Satel2Run.Properties.Resources.OutputTypes_80);
            outputTypes.Add(0x51, Satel2Run.Properties.Resources.OutputTypes_81);
            outputTypes.Add(0x52, Satel2Run.Properties.Resources.OutputTypes_82);
            outputTypes.Add(0x53, Satel2Run.Properties.Resources.OutputTypes_83);
            outputTypes.Add(0x54, Satel2Run.Properties.Resources.OutputTypes_84);
            outputTypes.Add(0x55, Satel2Run.Properties.Resources.OutputTypes_85);
            outputTypes.Add(0x56, Satel2Run.Properties.Resources.OutputTypes_86);
            outputTypes.Add(0x57, Satel2Run.Properties.Resources.OutputTypes_87);
            outputTypes.Add(0x58, Satel2Run.Properties.Resources.OutputTypes_88);
            outputTypes.Add(0x59, Satel2Run.Properties.Resources.OutputTypes_89);
            outputTypes.Add(0x5a, Satel2Run.Properties.Resources.OutputTypes_90);
            outputTypes.Add(0x5b, Satel2Run.Properties.Resources.OutputTypes_91);
            outputTypes.Add(0x5c, Satel2Run.Properties.Resources.OutputTypes_92);
            outputTypes.Add(0x5d, Satel2Run.Properties.Resources.OutputTypes_93);
            outputTypes.Add(0x5e, Satel2Run.Properties.Resources.OutputTypes_94);
            outputTypes.Add(0x5f, Satel2Run.Properties.Resources.OutputTypes_95);
            outputTypes.Add(0x60, Satel2Run.Properties.Resources.OutputTypes_96);
            outputTypes.Add(0x61, Satel2Run.Properties.Resources.OutputTypes_97);
            outputTypes.Add(0x62, Satel2Run.Properties.Resources.OutputTypes_98);
            outputTypes.Add(0x63, Satel2Run.Properties.Resources.OutputTypes_99);
            outputTypes.Add(0x64, Satel2Run.Properties.Resources.OutputTypes_100);
            outputTypes.Add(0x65, Satel2Run.Properties.Resources.OutputTypes_101);
            outputTypes.Add(0x66, Satel2Run.Properties.Resources.OutputTypes_102);
            outputTypes.Add(0x67, Satel2Run.Properties.Resources.OutputTypes_103);
            outputTypes.Add(0x68, Satel2Run.Properties.Resources.OutputTypes_104);
            outputTypes.Add(0x69, Satel2Run.Properties.Resources.OutputTypes_105);
            outputTypes.Add(0x6a, Satel2Run.Properties.Resources.OutputTypes_106);
            outputTypes.Add(0x6b, Satel2Run.Properties.Resources.OutputTypes_107);
            outputTypes.Add(0x6c, Satel2Run.Properties.Resources.OutputTypes_108);
            outputTypes.Add(0x6d, Satel2Run.Properties.Resources.OutputTypes_109);
            outputTypes.Add(0x6e, Satel2Run.Properties.Resources.OutputTypes_110);
            outputTypes.Add(0x6f, Satel2Run.Properties.Resources.OutputTypes_111);
            outputTypes.Add(0x70, Satel2Run.Properties.Resources.OutputTypes_112);
            outputTypes.Add(0x71, Satel2Run.Properties.Resources.OutputTypes_113);
            outputTypes.Add(0x72, Satel2Run.Properties.Resources.OutputTypes_114);
            outputTypes.Add(0x73, Satel2Run.Properties.Resources.OutputTypes_115);
            outputTypes.Add(0x74, Satel2Run.Properties.Resources.OutputTypes_116);
            outputTypes.Add(0x75, Satel2Run.Properties.Resources.OutputTypes_117);
            outputTypes.Add(0x76, Satel2Run.Properties.Resources.OutputTypes_118);
            outputTypes.Add(0x77, Satel2Run.Properties.Resources.OutputTypes_119);
            outputTypes.Add(0x78, Satel2Run.Properties.Resources.OutputTypes_120);
            outputTypes.Add(0x79, Satel2Run.Properties.Resources.OutputTypes_121);
            outputTypes.Add(0x7a, Satel2Run.Properties.Resources.OutputTypes_122);

            // Expander names are fixed strings rather than resources, so they read the same in
            // every language. Keys run 0x01-0x18; 0x00 and bytes above 0x18 fall back to UNKNOWN.
            expanderTypes.Add(0x01, "CA-64 PP");
            expanderTypes.Add(0x02, "CA-64 E");
            expanderTypes.Add(0x03, "CA-64 O");
            expanderTypes.Add(0x04, "CA-64 EPS");
            expanderTypes.Add(0x05, "CA-64 OPS");
            expanderTypes.Add(0x06, "CA-64 ADR");
            expanderTypes.Add(0x07, "INT-ORS");
            expanderTypes.Add(0x08, "INT-S/SK");
            expanderTypes.Add(0x09, "INT-SZ/SZK");
            expanderTypes.Add(0x0a, "CA-64 DR");
            expanderTypes.Add(0x0b, "CA-64 SR");
            expanderTypes.Add(0x0c, "ACU-100");
            expanderTypes.Add(0x0d, "INT-IORS");
            expanderTypes.Add(0x0e, "CA-64 Ei");
            expanderTypes.Add(0x0f, "CA-64 SM");
            expanderTypes.Add(0x10, "INT-AV");
            expanderTypes.Add(0x11, "INT-IT");
            expanderTypes.Add(0x12, "CA-64 EPSi");
            expanderTypes.Add(0x13, "INT-SCR");
            expanderTypes.Add(0x14, "INT-ENT");
            expanderTypes.Add(0x15, "INT-RX");
            expanderTypes.Add(0x16, "INT-TXM");
            expanderTypes.Add(0x17, "INT-VG");
            expanderTypes.Add(0x18, "INT-KNX");

            // LCDTypes has eight rows and skips 0x07 and 0x09, which fall back to UNKNOWN like any
            // other unlisted byte.
            LCDTypes.Add(0x01, "INT-KLCD");
            LCDTypes.Add(0x02, "INT-KLCDR");
            LCDTypes.Add(0x03, "INT-PTSA");
            LCDTypes.Add(0x04, "INT-RS");
            LCDTypes.Add(0x05, "ETHM-1");
            LCDTypes.Add(0x06, "INT-KSG");
            LCDTypes.Add(0x08, "INT-TSI");
            LCDTypes.Add(0x0a, "INT-TSG");


            // User limits per Panel.PanelType. Five of the nine listed types already hold 240, the
            // same value GetMaxUsers returns for unlisted types.
            MaxUsers.Add(Panel.PanelType.INTEGRA_24, 16);
            MaxUsers.Add(Panel.PanelType.INTEGRA_24_PLUS, 64);
            MaxUsers.Add(Panel.PanelType.INTEGRA_32, 192);
            MaxUsers.Add(Panel.PanelType.INTEGRA_32_PLUS, 192);
            MaxUsers.Add(Panel.PanelType.INTEGRA_64, 240);
            MaxUsers.Add(Panel.PanelType.INTEGRA_64_PLUS, 240);
            MaxUsers.Add(Panel.PanelType.INTEGRA_128, 240);
            MaxUsers.Add(Panel.PanelType.INTEGRA_128_WRL_SIM300, 240);
            MaxUsers.Add(Panel.PanelType.INTEGRA_128_WRL_LEON, 240);
        }


        /// <summary>
        /// Returns false for commands without a row, such as the troubles memory parts, the version
        /// reads and all action codes, and then sets EventsAndStates to null. A true result can
        /// still carry null items, as for troubles parts 1-7 and for Item2/Item3 of most rows, so
        /// callers check each item before use.
        /// </summary>
        public static bool TryGetEventsByCommand(Commands cmd, out Tuple<string, string, string, string> EventsAndStates)
        {
            return eventsAndStates.TryGetValue(cmd, out EventsAndStates);
        }

        /// <summary>
        /// Looks the code up in events and returns the restore name (Item3) when restore is true,
        /// otherwise the occurrence name (Item2). Example: code 1000 returns TROUBLE, or
        /// TROUBLE_END with restore; code 500 has no row and returns SYS_MSG either way.
        /// </summary>
        public static string GetEventNameByEventCode(int code, bool restore)
        {
            Tuple<byte, string, string> value;
            if (events.TryGetValue(code, out value))
            {
                if (restore)
                {
                    return value.Item3;
                }
                return value.Item2;
            }

            // Fallback for codes not in the table; the same name in both directions, matching the
            // many rows that list SYS_MSG twice.
            return ("SYS_MSG");
        }

        /// <summary>
        /// Returns the expected answer length in bytes: Item1 normally, Item2 when
        /// waitingLongerAnswer is true. Example: CMD_Zones_bypass gives 24, or 40 with the flag;
        /// CMD_Disarm gives 12 either way.
        /// </summary>
        public static int GetAnswerLength(Commands answer, bool waitingLongerAnswer)
        {
            Tuple<byte, byte> value;
            if (answerToLength.TryGetValue(answer, out value))
            {
                if (!waitingLongerAnswer)
                {
                    return value.Item1;
                }
                else
                {
                    return value.Item2;
                }
            }

            // Commands without a row, WRITE_USER_LOCKS, REMOVE_USER, CREATE_USER and CHANGE_USER,
            // return 0xFF (255), above the largest table entry of 0x3D (61), so the fallback can
            // be told apart from a real length.
            return 0xFF;
        }

        /// <summary>
        /// Returns the stored resource text for the code. A byte cast to AnswerCodes with no
        /// member, for example 0x10, returns the ErrorCaption resource instead.
        /// </summary>
        public static string GetTextOfAnswer(AnswerCodes answerCode)
        {
            string ret;
            if (answerCodesText.TryGetValue(answerCode, out ret))
            {
                return ret;
            }
            return Satel2Run.Properties.Resources.ErrorCaption;

        }

        /// <summary>
        /// Resolves an (object type, action) pair to a command. Example: (SATEL2_RELAY, SWITCH)
        /// gives CMD_Outputs_switch. (SATEL2_ZONE, ARMING) is not a key, so the method returns
        /// false and TryGetValue sets command to default(Commands), 0x00, which is
        /// CMD_zones_violation; callers must test the return value, not the command.
        /// </summary>
        public static bool TryGetCommandForReacts(Tuple<string, string> react, out Commands command)
        {
            return reactsToCommand.TryGetValue(react, out command);
        }

        /// <summary>
        /// Texts exist for bytes 0-8, the GroupType values; any other byte returns UNKNOWN.
        /// </summary>
        public static string GetGroupTypeText(byte type)
        {
            string ret;
            if (groupTypes.TryGetValue(type, out ret))
            {
                return ret;
            }
            return Satel2Run.Properties.Resources.UNKNOWN;
        }

        /// <summary>
        /// Bytes 0x00-0x60 have texts; others return UNKNOWN2, a different fallback resource from
        /// the one the other type getters use.
        /// </summary>
        public static string GetZoneReactText(byte type)
        {
            string ret;
            if (zoneReacts.TryGetValue(type, out ret))
            {
                return ret;
            }
            return Satel2Run.Properties.Resources.UNKNOWN2;
        }

        /// <summary>
        /// Bytes 0x00-0x7A have texts; 0x7B and above return UNKNOWN.
        /// </summary>
        public static string GetOutputTypeText(Byte type)
        {
            string ret;
            if (outputTypes.TryGetValue(type, out ret))
            {
                return ret;
            }
            return Satel2Run.Properties.Resources.UNKNOWN;
        }

        /// <summary>
        /// Expander type bytes 0x01-0x18 give a module name; other bytes return UNKNOWN.
        /// </summary>
        public static string GetExpanderTypeText(Byte type)
        {
            string ret;
            if (expanderTypes.TryGetValue(type, out ret))
            {
                return ret;
            }
            return Satel2Run.Properties.Resources.UNKNOWN;
        }

        /// <summary>
        /// Returns one of the eight keypad names, or UNKNOWN for 0x00, 0x07, 0x09 and anything
        /// above 0x0A.
        /// </summary>
        public static string GetLCDTypeText(Byte type)
        {
            string ret;
            if (LCDTypes.TryGetValue(type, out ret))
            {
                return ret;
            }
            return Satel2Run.Properties.Resources.UNKNOWN;
        }

        /// <summary>
        /// Returns the listed limit for the panel type, for example 16 for INTEGRA_24 or 192 for
        /// INTEGRA_32.
        /// </summary>
        public static int GetMaxUsers(Panel.PanelType type)
        {
            int ret;
            if (MaxUsers.TryGetValue(type, out ret))
            {
                return ret;
            }
            // Fallback for panel types without a row, equal to the limit of INTEGRA_64 and the
            // larger listed types.
            return 240;
        }

        /// <summary>
        /// Chooses the byte that goes with CMD_Enter_1st_code: 0x00 for 1ST_CODE_ARM, 0x01 for
        /// 1ST_CODE_DISARM. The comparison is exact and case-sensitive, so 1ST_CODE_CANCEL, a
        /// misspelling, an empty string or null all give 0x02.
        /// </summary>
        public static byte Get1stCodeAction(string action)
        {
            if (action == "1ST_CODE_ARM")
            {
                return 0x00;
            }
            if (action == "1ST_CODE_DISARM")
            {
                return 0x01;
            }
            return 0x02;
        }

        /// <summary>
        /// Packs a digit string two digits per byte, high nibble first, into a list of exactly
        /// eight bytes. An odd length pads the last low nibble with 0x0F, and unused bytes stay
        /// 0xFF. Example: "12345" gives 0x12, 0x34, 0x5F followed by five 0xFF bytes; "1234" gives
        /// 0x12, 0x34 and six 0xFF.
        /// </summary>
        public static List<byte> GetPassAsList(string pass)
        {
            // The initializer fixes the count at eight and fills each byte with 0xFF; the loop
            // below only overwrites by index and never adds, so the length stays eight.
            List<byte> ret = new List<byte>() {
                    Convert.ToByte(0xFF),Convert.ToByte( 0xFF),Convert.ToByte(0xFF), Convert.ToByte(0xFF),Convert.ToByte( 0xFF),Convert.ToByte(0xFF),
                Convert.ToByte( 0xFF),Convert.ToByte( 0xFF)
                };
            // i steps through characters two at a time and j through output bytes one at a time,
            // so j equals i / 2 at the top of each round.
            int i = 0;
            int j = 0;
            // Up to 16 digits fit; a 17th makes j reach 8, and ret[8] throws
            // ArgumentOutOfRangeException. An empty string skips the loop and leaves eight 0xFF
            // bytes; a null string throws at pass.Length.
            while (i < pass.Length)
            {
                // uint.Parse on one character accepts only '0' to '9'; a letter, sign or space
                // throws FormatException. Shifting left by 4 puts the digit in the high nibble, so
                // '7' becomes 0x70.
                uint first = uint.Parse(pass[i].ToString()) << 4;
                // When i is the last index there is no partner digit, so 0x0F fills the low
                // nibble; otherwise the next digit is used unshifted.
                uint second = ((i + 1) == pass.Length) ? 0x0f : uint.Parse(pass[i + 1].ToString());
                // Both nibbles are at most 9 (or 0x0F for padding), so the OR stays within a byte:
                // '9','9' gives 0x90 | 0x09 = 0x99 and a lone '9' gives 0x9F.
                ret[j] = Convert.ToByte(first | second);
                i += 2;
                j++;
            }
            return ret;
        }

        /// <summary>
        /// Returns the current local time as 14 ASCII digit bytes in year, month, day, hour,
        /// minute, second order. Convert.ToByte(char) yields the character code, not the digit
        /// value, so '0' becomes 0x30 and '9' becomes 0x39.
        /// </summary>
        public static List<byte> GetTimeAsList()
        {
            List<byte> ret = new List<byte>();
            // HH is the 24-hour field and each field is zero-padded, so the string is 14
            // characters long with a four-digit year, and the list has the same length.
            string dt = DateTime.Now.ToString("yyyyMMddHHmmss");
            for (int i = 0; i < dt.Length; i++)
            {
                ret.Add(Convert.ToByte(dt[i]));
            }
            return ret;
        }

        /// <summary>
        /// Expands bytes into flags, eight per byte, least significant bit first, joined in byte
        /// order: bit k of byte n lands at index n * 8 + k. Example: {0x01, 0x02} gives 16 flags,
        /// true at indexes 0 and 9 and false elsewhere. An empty list gives an empty list; a
        /// 16-byte zone answer gives 128 flags.
        /// </summary>
        internal static List<Boolean> BytesToBitesList(List<byte> data)
        {
            List<Boolean> ret = new List<Boolean>();

            foreach (var b in data)
            {
                ret.AddRange(ConvertByteToBit(b));
            }

            return ret;
        }

        /// <summary>
        /// Returns eight flags for one byte, lowest bit first. b is a value parameter, so the
        /// shifts below change only the local copy, not the caller's byte.
        /// </summary>
        internal static List<Boolean> ConvertByteToBit(byte b)
        {
            List<Boolean> ret = new List<Boolean>();

            // Eight rounds regardless of value: testing bit 0 and then shifting right walks from
            // the lowest to the highest bit, so 0x05 gives true, false, true and five false, and
            // 0x00 gives eight false.
            for (int i = 0; i < 8; i++)
            {
                ret.Add((b & 1) == 1);
                b >>= 1;
            }

            return ret;

        }

        /// <summary>
        /// Turns each byte into a one-character string by casting it to char, so the byte number
        /// becomes the UTF-16 code unit of the same number: 0x41 gives "A" and 0xE9 gives "é"
        /// (U+00E9). The result has one string per input byte, in the same order.
        /// </summary>
        internal static List<string> GetDataAsStringsList(List<byte> data)
        {
            return (new List<string>(data.ConvertAll<string>(delegate (byte x) { return ("" + ((char)x)); })));
        }

        /// <summary>
        /// Passes the bytes as an array to Functions.getUnicodeValue and trims white space from
        /// both ends of its result; how bytes become characters is decided there. Trim does not
        /// treat '\0' as white space, so null characters at the ends stay.
        /// </summary>
        internal static String GetDataAsString(List<byte> data)
        {
            return Functions.getUnicodeValue(data.ToArray()).Trim();
        }

        /// <summary>
        /// Renders each byte as two uppercase hex digits and a space, so {0x0A, 0xFF} gives "0A FF
        /// " with a trailing space, and an empty list gives an empty string.
        /// </summary>
        public static string PrintBytesList(List<byte> list)
        {
            string s = "";
            foreach (byte b in list)
            {
                // X2 pads to two digits, so 0x05 prints as 05, not 5, and each byte takes exactly
                // three characters of the result.
                s += String.Format("{0:X2} ", b);
            }
            return s;
        }

    }
}
