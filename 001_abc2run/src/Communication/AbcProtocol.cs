/*
 * Holds the protocol's numbers as constants in one static class: command codes, event type codes,
 * access-refusal request codes, source tags, table sizes and a RAM location for day schedules.
 * Nothing here runs or keeps state. Values repeat across groups (0x03 appears three times), so a
 * code has meaning only together with its group.
 */
namespace abc_2_run.Communication
{
    internal static class AbcProtocol
    {
        /// <summary>
        /// Command codes 0 to 5 are contiguous. From 80 on, device groups start on multiples of 16:
        /// readers at 80 (0x50), LRC at 112 (0x70), tambours at 160 (0xA0) and GRC at 176 (0xB0).
        /// </summary>
        internal const byte BASE_ABC_STAT = 0;
        internal const byte BASE_PROGRAMM_MODE = 1;
        internal const byte BASE_WORK_MODE = 2;
        internal const byte BASE_REQUEST_EVENT = 3;
        internal const byte BASE_REQUEST_NEXT_EVENT = 4;
        internal const byte BASE_READER_ACCESS_REQUEST = 5;
        internal const byte BASE_AUTO_CORRECT_SEASON_TIME = 27;
        /// <summary>
        /// Write and read pairs sit on adjacent codes but not in one order: timekeeper write 30
        /// comes before read 31, access-zone status read 130 before write 131, and RAM write 254
        /// before read 255.
        /// </summary>
        internal const byte BASE_WR_TIMEKEEPER = 30;
        internal const byte BASE_RD_TIMEKEEPER = 31;
        internal const byte BASE_CARD_REGISTER = 32;
        internal const byte BASE_CARD_RECORD_ERASE = 44;
        internal const byte BASE_CARD_DESCRIPT_CHANGE_MASK = 45;
        internal const byte BASE_CARD_LIST_CURRENT_ZONE = 46;
        internal const byte BASE_CARD_DELETE = 47;
        /// <summary>
        /// Reader, LRC and tambour blocks share one layout from their base: +0 settings, +1 status,
        /// +2 status list, +3 duty, +4 close, +5 open. For example, tambour close is 160 + 4 = 164.
        /// </summary>
        internal const byte BASE_READER_SETS = 80;
        internal const byte BASE_READER_STAT = 81;
        internal const byte BASE_READER_LIST_STAT = 82;
        internal const byte BASE_READER_DUTY = 83;
        internal const byte BASE_READER_CLOSE = 84;
        internal const byte BASE_READER_OPEN = 85;
        internal const byte BASE_READER_FORCED_ACCESS = 86;
        internal const byte BASE_READER_ARC_ON = 87;
        internal const byte BASE_READER_ARC_OFF = 88;
        internal const byte BASE_READER_LIST_ARC_STAT = 89;
        internal const byte BASE_ACCESS_LEVEL = 96;
        internal const byte BASE_TIME_ZONE = 97;
        internal const byte BASE_DAY_SCHEDULE = 98;
        internal const byte BASE_TIME_ZONE_CORRECT = 99;
        internal const byte BASE_LIFT_ACCESS_LEVEL = 100;
        internal const byte BASE_LRC_LIST_SETS = 112;
        internal const byte BASE_LRC_STAT = 113;
        internal const byte BASE_LRC_LIST_STAT = 114;
        internal const byte BASE_LRC_DUTY = 115;
        internal const byte BASE_LRC_CLOSE = 116;
        internal const byte BASE_LRC_OPEN = 117;
        internal const byte BASE_ACCESS_ZONE_MODE = 128;
        internal const byte BASE_MASTER_LIST = 129;
        internal const byte BASE_ACCESS_ZONE_STAT_RD = 130;
        internal const byte BASE_ACCESS_ZONE_STAT_WR = 131;
        internal const byte BASE_FIRE_SENSOR_MODE = 144;
        internal const byte BASE_FIRE_ALARM_DEACTIVATE = 145;
        internal const byte BASE_TAMBOUR_LIST_SETS = 160;
        internal const byte BASE_TAMBOUR_STAT = 161;
        internal const byte BASE_TAMBOUR_LIST_STAT = 162;
        internal const byte BASE_TAMBOUR_DUTY = 163;
        internal const byte BASE_TAMBOUR_CLOSE = 164;
        internal const byte BASE_TAMBOUR_OPEN = 165;
        internal const byte BASE_TAMBOUR_RESET = 166;
        /// <summary>
        /// GIP set and status (178, 179) sit inside the GRC block 176–183. Mask and unmask run 181
        /// then 180, and ROC off and on run 182 then 183.
        /// </summary>
        internal const byte BASE_GRC_SET = 176;
        internal const byte BASE_GRC_STAT = 177;
        internal const byte BASE_GIP_SET = 178;
        internal const byte BASE_GIP_STAT = 179;
        internal const byte BASE_GRC_UNMASK = 180;
        internal const byte BASE_GRC_MASK = 181;
        internal const byte BASE_GRC_ROC_OFF = 182;
        internal const byte BASE_GRC_ROC_ON = 183;
        internal const byte BASE_GUARD_LEVEL_LIST = 191;
        internal const byte BASE_USART_LINE_TYPE = 207;
        internal const byte BASE_ERASE_EVENT_DB = 224;
        internal const byte BASE_ERASE_CARD_DB = 225;
        internal const byte BASE_SERVER_UDP_PORT = 235;
        internal const byte BASE_RAM_MAP = 236;
        internal const byte BASE_VERSION_RD = 237;
        internal const byte BASE_RAM_WR = 254;
        internal const byte BASE_RAM_RD = 255;
        /// <summary>
        /// 6 and 21 equal the ASCII ACK (0x06) and NAK (0x15) control codes. Neither value is used
        /// by any command code above.
        /// </summary>
        internal const byte BASE_ACK = 6;
        internal const byte BASE_NAK = 21;
        /// <summary>
        /// 240 (0xF0) is not used by any command code in this class.
        /// </summary>
        internal const byte BASE_REQUEST_SYNTAX_ERROR = 240;

        // Фиксированные признаки типов событий
        internal const byte PASSAGE_ERROR_EVENT = 0x02;
        internal const byte POR_PROGRAMM_DELAY_EVENT = 0x03;
        internal const byte POR_EVENT = 0x04;
        internal const byte PROGRAMM_MODE_EVENT = 0x05;
        internal const byte WORK_MODE_EVENT = 0x06;
        /// <summary>
        /// SET_CONNECT is 0x11, followed by seven LOST_CONNECT variants filling 0x12 to 0x18
        /// without gaps.
        /// </summary>
        internal const byte SET_CONNECT_EVENT = 0x11;
        internal const byte LOST_CONNECT_ID_EVENT = 0x12;
        internal const byte LOST_CONNECT_ID_RX8_EVENT = 0x13;
        internal const byte LOST_CONNECT_DATA_RX8_EVENT = 0x14;
        internal const byte LOST_CONNECT_CS_EVENT = 0x15;
        internal const byte LOST_CONNECT_FE_EVENT = 0x16;
        internal const byte LOST_CONNECT_TIME_EVENT = 0x17;
        internal const byte LOST_CONNECT_PL_EVENT = 0x18;
        /// <summary>
        /// Trouble and norm pairs are not evenly spaced: DC uses 0x20 and 0x22, AC uses 0x23 and
        /// 0x24. No fixed offset links a trouble code to its norm code.
        /// </summary>
        internal const byte DC_TROUBLE_EVENT = 0x20;
        internal const byte DC_NORM_EVENT = 0x22;
        internal const byte AC_TROUBLE_EVENT = 0x23;
        internal const byte AC_NORM_EVENT = 0x24;
        internal const byte TAMPER_ZONE_GUARD_EVENT = 0x30;
        internal const byte TAMPER_ZONE_ALARM_EVENT = 0x31;
        internal const byte ACCESS_ZONE_GUARD_EVENT = 0x32;
        internal const byte ACCESS_ZONE_ALARM_EVENT = 0x33;
        internal const byte FIRE_SENSOR_ZONE_NORM_EVENT = 0x34;
        internal const byte FIRE_SENSOR_ZONE_ALARM_EVENT = 0x35;
        internal const byte FIRE_ALARM_OFF_EVENT = 0x36;
        internal const byte FIRE_ALARM_ON_EVENT = 0x37;
        internal const byte OPERATOR_FIRE_ALARM_OFF_EVENT = 0x38;
        internal const byte ALT_SENSOR_OPEN_EVENT = 0x3B;
        internal const byte ALT_SENSOR_CLOSE_EVENT = 0x3C;
        internal const byte BUTTON_ACCESS_REQUEST = 0x40;
        internal const byte BUTTON_ACCESS_ABSENT = 0x41;
        internal const byte BUTTON_ACCESS_PRESENT = 0x42;
        internal const byte ALL_FLOOR_BUTTON_ACCESS_EVENT = 0x43;
        internal const byte FREE_PASSAGE_PRESENT_EVENT = 0x44;
        internal const byte EMERGENCY_PASSAGE_PRESENT_EVENT = 0x45;
        /// <summary>
        /// The ON code 0x4E is listed before the OFF code 0x4D, but it is the higher value.
        /// </summary>
        internal const byte READER_BLOCKADE_ON = 0x4E;
        internal const byte READER_BLOCKADE_OFF = 0x4D;
        internal const byte EMERGENCY_OPEN_EVENT = 0x4F;
        internal const byte TAMBOUR_POR_EVENT = 0x50;
        internal const byte TAMBOUR_ALARM_EVENT = 0x51;
        internal const byte TAMBOUR_OPERATOR_RESET_EVENT = 0x52;
        internal const byte TAMBOUR_MANUAL_RESET_EVENT = 0x53;
        internal const byte TAMBOUR_TIMEOUT_RESET_EVENT = 0x54;
        internal const byte TAMBOUR_MANUAL_MODE_EVENT = 0x55;
        /// <summary>
        /// Zone 4 has no codes. Zone 1 has only an alarm code. Short, disrupt and correct codes
        /// each form a block of four for zones 2, 3, 5 and 6, starting at 0x70, 0x74 and 0x78; for
        /// example, zone 5 disrupt is 0x74 + 2 = 0x76.
        /// </summary>
        internal const byte GRC_ZONE1_ALARM_EVENT = 0x6B;
        internal const byte GRC_ZONE2_ALARM_EVENT = 0x6C;
        internal const byte GRC_ZONE3_ALARM_EVENT = 0x6D;
        internal const byte GRC_ZONE5_ALARM_EVENT = 0x6E;
        internal const byte GRC_ZONE6_ALARM_EVENT = 0x6F;
        internal const byte GRC_ZONE2_SHORT_SC_EVENT = 0x70;
        internal const byte GRC_ZONE3_SHORT_SC_EVENT = 0x71;
        internal const byte GRC_ZONE5_SHORT_SC_EVENT = 0x72;
        internal const byte GRC_ZONE6_SHORT_SC_EVENT = 0x73;
        internal const byte GRC_ZONE2_DISRUPT_EVENT = 0x74;
        internal const byte GRC_ZONE3_DISRUPT_EVENT = 0x75;
        internal const byte GRC_ZONE5_DISRUPT_EVENT = 0x76;
        internal const byte GRC_ZONE6_DISRUPT_EVENT = 0x77;
        internal const byte GRC_ZONE2_CORRECT_EVENT = 0x78;
        internal const byte GRC_ZONE3_CORRECT_EVENT = 0x79;
        internal const byte GRC_ZONE5_CORRECT_EVENT = 0x7A;
        internal const byte GRC_ZONE6_CORRECT_EVENT = 0x7B;
        internal const byte GRC_GROUP_ALARM_EVENT = 0x7C;
        internal const byte GRC_GROUP_SYSOP_GUARD_EVENT = 0x7D;
        internal const byte GRC_GROUP_SYSOP_MASK_EVENT = 0x7E;
        /// <summary>
        /// Refusal events span 0x80 to 0x99, with 0x84 and 0x8B unused. FR (0x8C) is the only one
        /// without a request twin below.
        /// </summary>
        internal const byte ACCESS_FORBID_UC_EVENT = 0x80;
        internal const byte ACCESS_FORBID_LC_EVENT = 0x81;
        internal const byte ACCESS_FORBID_P_EVENT = 0x82;
        internal const byte ACCESS_FORBID_APB_EVENT = 0x83;
        internal const byte ACCESS_FORBID_DC_EVENT = 0x85;
        internal const byte ACCESS_FORBID_ALN_EVENT = 0x86;
        internal const byte ACCESS_FORBID_TZ_EVENT = 0x87;
        internal const byte ACCESS_FORBID_FPC_EVENT = 0x88;
        internal const byte ACCESS_FORBID_MP_EVENT = 0x89;
        internal const byte ACCESS_FORBID_MA_EVENT = 0x8A;
        internal const byte ACCESS_FORBID_FR_EVENT = 0x8C;
        internal const byte ACCESS_FORBID_AL_EVENT = 0x8D;
        /// <summary>
        /// The passage present and absent codes 0x8E and 0x8F sit inside the refusal range, between
        /// AL 0x8D and 0x90.
        /// </summary>
        internal const byte PASSAGE_PRESENT_EVENT = 0x8E;
        internal const byte PASSAGE_ABSENT_EVENT = 0x8F;
        internal const byte GUARD_CONTROL_FORBID_EVENT = 0x90;
        internal const byte GRC_MASK_EVENT = 0x91;
        internal const byte GRC_EXIT_GUARD_EVENT = 0x92;
        internal const byte GRC_NOT_READY_EVENT = 0x93;
        internal const byte GRC_REPEAT_ATTEMPT_GUARD_EVENT = 0x94;
        internal const byte GRC_REPEAT_ATTEMPT_MASK_EVENT = 0x95;
        internal const byte GRC_FALSE_PIN_CODE_EVENT = 0x96;
        internal const byte GROUP_CONTROL_REQUEST_EVENT = 0x97;
        internal const byte GROUP_CONTROL_FORBID_EVENT = 0x98;
        internal const byte ACCESS_FORBID_GU_EVENT = 0x99;
        /// <summary>
        /// 0xAF is the highest event code and the only one above 0x99. It lies between the request
        /// codes 0xA0 and 0xB9 but is none of them, so event and request codes never share a value.
        /// </summary>
        internal const byte ACCESS_PERMIT_REQUEST = 0xAF;
        /// <summary>
        /// The manual-mode events 0x61 to 0x63 are listed last, but their values fall between the
        /// tambour codes 0x50–0x55 and the GRC codes starting at 0x6B.
        /// </summary>
        internal const byte READER_MANUAL_OPEN_MODE_EVENT = 0x61;
        internal const byte READER_MANUAL_CLOSE_MODE_EVENT = 0x62;
        internal const byte READER_MANUAL_DUTY_MODE_EVENT = 0x63;

        // Коды запрета/нарушения доступа, выявленные в контроллере по карте
        internal const byte ACCESS_FORBID_UC_REQUEST = 0xA0;
        /// <summary>
        /// Each request code is its event twin plus 0x20. For example, ACCESS_FORBID_TZ_EVENT 0x87
        /// + 0x20 = 0xA7 = ACCESS_FORBID_TZ_REQUEST. This holds for all twelve pairs, up to GU at
        /// 0x99 and 0xB9.
        /// </summary>
        internal const byte ACCESS_FORBID_LC_REQUEST = 0xA1;
        internal const byte ACCESS_FORBID_P_REQUEST = 0xA2;
        internal const byte ACCESS_FORBID_APB_REQUEST = 0xA3;
        internal const byte ACCESS_FORBID_DC_REQUEST = 0xA5;
        internal const byte ACCESS_FORBID_ALN_REQUEST = 0xA6;
        internal const byte ACCESS_FORBID_TZ_REQUEST = 0xA7;
        internal const byte ACCESS_FORBID_FPC_REQUEST = 0xA8;
        internal const byte ACCESS_FORBID_MP_REQUEST = 0xA9;
        internal const byte ACCESS_FORBID_MA_REQUEST = 0xAA;
        internal const byte ACCESS_FORBID_AL_REQUEST = 0xAD;
        internal const byte ACCESS_FORBID_GU_REQUEST = 0xB9;
        /// <summary>
        /// 0x03 is also BASE_REQUEST_EVENT and POR_PROGRAMM_DELAY_EVENT, so this code cannot be
        /// told apart from them by value alone.
        /// </summary>
        internal const byte BASE_EVENT_ACK = 0x03;

        /// <summary>
        /// Source tags occupy the upper bits: GIP 0x10, GRC 0x20, TAMBOUR 0x40 and ARC 0x80. LRC
        /// 0xC0 equals 0x80 | 0x40, so a single-bit test for ARC or TAMBOUR also matches LRC; only
        /// a comparison of both top bits separates the three.
        /// </summary>
        internal const byte ABC_SOURCE = 0x00;
        internal const byte TAMBOUR_SOURCE = 0x40;
        internal const byte ARC_SOURCE = 0x80;
        internal const byte LRC_SOURCE = 0xC0;
        internal const byte GRC_SOURCE = 0x20;
        internal const byte GIP_SOURCE = 0x10;

        /// <summary>
        /// 64 is shared by readers, access points per access level, time zones and access zones.
        /// </summary>
        internal const int NUMBER_READER = 64;
        internal const int NUMBER_LIFT = 4;
        internal const int NUMBER_TOUMBOUR = 8;
        /// <summary>
        /// Full capacity is 32 × 6 = 192 GRC zones and 32 × 8 = 256 relays.
        /// </summary>
        internal const int NUMBER_GRC = 32;
        internal const int NUMBER_ZONE_PER_GRC = 6;
        internal const int NUMBER_RELAY_PER_GRC = 8;
        /// <summary>
        /// 256 levels fill a byte index from 0 to 255 exactly. A full table holds 256 × 64 = 16384
        /// access-point entries.
        /// </summary>
        internal const int NUMBER_ACCESS_LEVEL = 256;
        internal const int NUMBER_ACCESS_POINT_PER_ACCESS_LEVEL = 64;
        /// <summary>
        /// A full set is 128 × 4 = 512 intervals.
        /// </summary>
        internal const int NUMBER_DAY_SCHEDULE = 128;
        internal const int NUMBER_INTERVALS_PER_DAY_SCHEDULE = 4;
        internal const int NUMBER_TIME_ZONE = 64;


        /// <summary>
        /// The page and offset have the same byte and ushort types as the page and address
        /// parameters of IAbcConnection.WriteMemory and ReadMemory.
        /// </summary>
        internal const byte RAM_PAGE_DAY_SCHEDULE_ARRAY = 0x00;
        internal const ushort RAM_OFFSET_DAY_SCHEDULE_ARRAY = 0x7D40;
        /// <summary>
        /// The RAM array has 256 slots, twice NUMBER_DAY_SCHEDULE (128).
        /// </summary>
        internal const int NUMBER_DAY_SCHEDULE_IN_ARRAY = 256;
        /// <summary>
        /// 0x80 is bit 7, which is above every schedule index from 0 to 127 that
        /// NUMBER_DAY_SCHEDULE allows.
        /// </summary>
        internal const byte EMPTY_DAY_SCHEDULE_IN_ARRAY_MASK = 0x80;

        /// <summary>
        /// A full set is 64 × 8 = 512 corrections.
        /// </summary>
        internal const int NUMBER_CORRECT_PER_TIMEZONE = 8;
        /// <summary>
        /// A full table is 256 × 32 = 8192 floor entries.
        /// </summary>
        internal const int NUMBER_LIFT_ACCESS_LEVEL = 256;
        internal const int NUMBER_FLOOR_PER_LIFT_ACCESS_LEVEL_RIGHT = 32;
        internal const int NUMBER_ACCESS_ZONE = 64;
        /// <summary>
        /// At most 32 × 8 = 256 master cards.
        /// </summary>
        internal const int NUMBER_MASTER = 32;
        internal const int NUMBER_CARD_PER_MASTER = 8;
        /// <summary>
        /// A full list is 32 × 32 = 1024 group entries.
        /// </summary>
        internal const int NUMBER_GUARD_LEVEL = 32;
        internal const int NUMBER_GROUP_PER_GUARD_LEVEL = 32;

        /// <summary>
        /// Both values are int, while memory calls take a byte page. 16 and 32 both fit in a byte
        /// when cast.
        /// </summary>
        internal const int MAX_RAM_PAGE = 16;
        internal const int RAM_BUFFER_SIZE = 32;
    }
}
