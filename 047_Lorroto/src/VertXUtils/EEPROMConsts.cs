/*
 * Lays out where each controller setting lives in the EEPROM of the VertX V-100, V-200 and V-300
 * interface boards, how many bytes and text characters each value takes, and which
 * analog-to-digital (A2D) channel index goes with each input. Most groups are fixed-stride tables:
 * door and relay timer blocks sit 0x20 apart, switch and input blocks 5 apart, debounce bytes 1
 * apart. The same address can appear under names for different models, so the interface type has
 * to be known before an address is used. The class has only constants, so it holds no state and
 * needs no call order.
 */
namespace Lorroto.VertXUtils
{
    /// <summary>
    /// Holds various EEPROM-related constants
    /// The values for debounce, host application, and others
    /// Will be stored in the eeprom one each VertX V-100 Controller
    /// </summary>
    class EEPROMConsts
    {
        /// <summary>
        /// Door 1 timer block: the grant, extended-grant and minimum-open addresses are 2 bytes
        /// apart, matching TIME_BYTE_COUNT below; the relay minimum time sits 4 bytes past the
        /// minimum-open time.
        /// </summary>
        internal const int DOOR1_NORM_GRANT_ADDR    = 0x22;
        internal const int DOOR1_EXT_GRANT_ADDR     = 0x24;
        internal const int DOOR1_MIN_OPEN_TIME_ADDR = 0x26;
        internal const int DOOR1_RELAY_MIN_TIME_ADDR = 0x2a;
        
        /// <summary>
        /// Door 2 repeats the door 1 layout exactly 0x20 higher, for example 0x22 + 0x20 = 0x42, so
        /// any new door 1 field needs its door 2 twin at +0x20.
        /// </summary>
        internal const int DOOR2_NORM_GRANT_ADDR    = 0x42;
        internal const int DOOR2_EXT_GRANT_ADDR     = 0x44;
        internal const int DOOR2_MIN_OPEN_TIME_ADDR = 0x46;
        internal const int DOOR2_RELAY_MIN_TIME_ADDR = 0x4a;
            
        /// <summary>
        /// AUX1 at 0x62, and AUX2 at 0x82 below, continue the same 0x20 stride after the two door
        /// blocks, and they equal V300_RELAY3_TIMER_ADDR and V300_RELAY4_TIMER_ADDR.
        /// </summary>
        internal const int AUX1_MIN_TIME_ADDR = 0x62;

        /// <summary>
        /// The held-open and REX open times are outside the main door block; door 2's pair again
        /// sits 0x20 higher (0x1a2 to 0x1c2, 0x1ac to 0x1cc).
        /// </summary>
        internal const int DOOR1_HELD_TIME_ADDR     = 0x1a2;
        internal const int DOOR1_REX_OPEN_TIME_ADDR = 0x1ac;
        
        internal const int AUX2_MIN_TIME_ADDR     = 0x82;
        internal const int DOOR2_HELD_TIME_ADDR   = 0x1c2;                                          
        internal const int DOOR2_REX_OPEN_TIME_ADDR = 0x1cc;
        
        internal const int EE_PROGR_ADDR          = 0x7700;
        
        /// <summary>
        /// Each reader has five consecutive one-byte fields, and reader 2 repeats reader 1's layout
        /// 6 bytes higher (0x7702 to 0x7708), leaving one unused byte between the blocks.
        /// </summary>
        internal const int READER1_TYPE_ADDR    = 0x7702;
        internal const int READER1_ALIVE_ADDR   = 0x7703;
        internal const int READER1_REPORT_ENBL_ADDR = 0x7704;
        internal const int READER1_ALIVE_TIMER_ADDR = 0x7705;
        internal const int READER1_ALIVE_MSG_ADDR   = 0x7706;
        
        internal const int READER2_TYPE_ADDR    = 0x7708;
        internal const int READER2_ALIVE_ADDR   = 0x7709;
        internal const int READER2_REPORT_ENBL_ADDR = 0x770A;
        internal const int READER2_ALIVE_TIMER_ADDR = 0x770B;
        internal const int READER2_ALIVE_MSG_ADDR   = 0x770C;
        
        /// <summary>
        /// The eight switch blocks are 5 bytes apart, from 0x7710 to 0x7733, and 5 matches
        /// A2D_LIMITS_BYTE_COUNT; inserting a block here would shift every address after it.
        /// </summary>
        internal const int REX_SWITCH1_ADDR       = 0x7710;
        internal const int REX_SWITCH2_ADDR       = 0x7715;
        internal const int DOOR_SWITCH1_ADDR      = 0x771A;    
        internal const int DOOR_SWITCH2_ADDR      = 0x771F;
        internal const int RESET_SWITCH_ADDR      = 0x7724;
        internal const int TAMPER_SWITCH_ADDR     = 0x7729;
        internal const int AC_FAILURE_ADDR        = 0x772E;
        internal const int BATTERY_FAILURE_ADDR   = 0x7733;
        
        /// <summary>
        /// Debounce values take one byte per input in the range 0x77E8 to 0x77EF; the reset
        /// switch's byte is at 0x77EC, between door switch 2 and the tamper switch, and not in
        /// declaration order.
        /// </summary>
        internal const int REX_SWITCH1_DEB_ADDR    = 0x77E8;
        internal const int REX_SWITCH2_DEB_ADDR    = 0x77E9;
        internal const int DOOR_SWITCH1_DEB_ADDR   = 0x77EA;
        internal const int DOOR_SWITCH2_DEB_ADDR   = 0x77EB;    
        internal const int TAMPER_SWITCH_DEB_ADDR  = 0x77ED;
        internal const int AC_FAILURE_DEB_ADDR     = 0x77EE;
        internal const int BATTERY_FAILURE_DEB_ADDR = 0x77EF;
        
        internal const int RESET_SWITCH_DEB_TIME = 0x77EC;
        
        internal const int REXUD1_OPTION_ADDR           = 0x7E00;
        internal const int REXUD2_OPTION_ADDR           = 0x7E01;
        internal const int DOOR_BEHAVIOR_OPTION_ADDR    = 0x7E02;
        
        /// <summary>
        /// The sixteen V-200 inputs use the same 5-byte stride from 0x7800: input n is at 0x7800 +
        /// (n - 1) * 5, so input 16 is at 0x7800 + 75 = 0x784B.
        /// </summary>
        internal const int V200_IN1_ADDR =  0x7800;
        internal const int V200_IN2_ADDR =  0x7805;
        internal const int V200_IN3_ADDR =  0x780A;
        internal const int V200_IN4_ADDR =  0x780F;
        internal const int V200_IN5_ADDR =  0x7814;
        internal const int V200_IN6_ADDR =  0x7819;
        internal const int V200_IN7_ADDR =  0x781E;
        internal const int V200_IN8_ADDR =  0x7823;
        internal const int V200_IN9_ADDR =  0x7828;
        internal const int V200_IN10_ADDR = 0x782D;
        internal const int V200_IN11_ADDR = 0x7832;
        internal const int V200_IN12_ADDR = 0x7837;
        internal const int V200_IN13_ADDR = 0x783C;
        internal const int V200_IN14_ADDR = 0x7841;
        internal const int V200_IN15_ADDR = 0x7846;
        internal const int V200_IN16_ADDR = 0x784B;

        /// <summary>
        /// The V-200 relay addresses have the same values as the door 1 and door 2 normal-grant
        /// addresses, so the meaning of 0x22 or 0x42 depends on which model is addressed.
        /// </summary>
        internal const int V200_RELAY1_ADDR = 0x22;
        internal const int V200_RELAY2_ADDR = 0x42;
        
        /// <summary>
        /// The V-200 input debounce bytes follow right after the V-100 ones and run from 0x77F0 to
        /// 0x77FF, one byte per input.
        /// </summary>
        internal const int V200_IN1_DEB_ADDR =   0x77F0;
        internal const int V200_IN2_DEB_ADDR =   0x77F1;
        internal const int V200_IN3_DEB_ADDR =   0x77F2;
        internal const int V200_IN4_DEB_ADDR =   0x77F3;
        internal const int V200_IN5_DEB_ADDR =   0x77F4;
        internal const int V200_IN6_DEB_ADDR =   0x77F5;
        internal const int V200_IN7_DEB_ADDR =   0x77F6;
        internal const int V200_IN8_DEB_ADDR =   0x77F7;
        internal const int V200_IN9_DEB_ADDR =   0x77F8;
        internal const int V200_IN10_DEB_ADDR =  0x77F9;
        internal const int V200_IN11_DEB_ADDR =  0x77FA;
        internal const int V200_IN12_DEB_ADDR =  0x77FB;
        internal const int V200_IN13_DEB_ADDR =  0x77FC;
        internal const int V200_IN14_DEB_ADDR =  0x77FD;
        internal const int V200_IN15_DEB_ADDR =  0x77FE;
        internal const int V200_IN16_DEB_ADDR =  0x77FF;
        
        /// <summary>
        /// The twelve V-300 relay timers are 0x20 apart: relay n is at 0x22 + (n - 1) * 0x20, so
        /// relay 12 is at 0x22 + 0x160 = 0x182.
        /// </summary>
        internal const int V300_RELAY1_TIMER_ADDR =  0x22;
        internal const int V300_RELAY2_TIMER_ADDR =  0x42;
        internal const int V300_RELAY3_TIMER_ADDR =  0x62;
        internal const int V300_RELAY4_TIMER_ADDR =  0x82;
        internal const int V300_RELAY5_TIMER_ADDR =  0xa2;
        internal const int V300_RELAY6_TIMER_ADDR =  0xc2;
        internal const int V300_RELAY7_TIMER_ADDR =  0xe2;
        internal const int V300_RELAY8_TIMER_ADDR =  0x102;
        internal const int V300_RELAY9_TIMER_ADDR =  0x122;
        internal const int V300_RELAY10_TIMER_ADDR = 0x142;
        internal const int V300_RELAY11_TIMER_ADDR = 0x162;
        internal const int V300_RELAY12_TIMER_ADDR = 0x182;

        /// <summary>
        /// The V-300 inputs reuse the V-100 REX switch 1 and door switch 1 addresses, and their
        /// debounce bytes reuse those two switches' debounce addresses.
        /// </summary>
        internal const int V300_IN1_ADDR =         0x7710;
        internal const int V300_IN2_ADDR =         0x771A;
        internal const int V300_IN1_DEB_ADDR =     0x77E8;
        internal const int V300_IN2_DEB_ADDR =     0x77EA;
        
        /// <summary>
        /// Each byte count pairs with a text length twice as long (1 to 2, 2 to 4, 5 to 10),
        /// consistent with two characters per byte.
        /// </summary>
        internal const int TIME_BYTE_COUNT     = 0x02;
        internal const int TIMER_STR_LEN       = 0x04;
        internal const int PROPERTY_BYTE_COUNT = 0x01;
        internal const int PROPERTY_STRING_LENGTH = 0x02;

        internal const int A2D_LIMITS_BYTE_COUNT    = 5;
        internal const int A2D_DATA_LEN             = 10;
        
        internal const int MAX_DATA_BYTE_COUNT = 0x08;
        
        /// <summary>
        /// A2D limit data is read as five 2-character blocks: enable at 0, then the four limits at
        /// 2, 4, 6 and 8, which ends exactly at A2D_DATA_LEN (10).
        /// </summary>
        internal const int A2D_DATA_BLOC_LEN = 0x02;
        internal const int A2D_ENABLE_POS    = 0x00;
        internal const int A2D_HRUL_POS      = A2D_ENABLE_POS + A2D_DATA_BLOC_LEN;
        internal const int A2D_HRLL_POS      = A2D_HRUL_POS + A2D_DATA_BLOC_LEN;
        internal const int A2D_LRUL_POS      = A2D_HRLL_POS + A2D_DATA_BLOC_LEN;
        internal const int A2D_LRLL_POS      = A2D_LRUL_POS + A2D_DATA_BLOC_LEN; 
              
        /// <summary>
        /// 0x80 is only the top bit of a byte.
        /// </summary>
        internal const int A2D_DISABLED = 0x80;
        
        /// <summary>
        /// Both strings are one A2D_DATA_BLOC_LEN (2 characters) long, so either fits the enable
        /// block at position 0.
        /// </summary>
        internal const string ENABLE_STR = "00";
        internal const string DISABLE_STR = "FF";
        
        /// <summary>
        /// The A2D channel indices of the V-100 points run 0 to 7 in the same order as the switch
        /// blocks above.
        /// </summary>
        internal const int A2D_REX_SWITCH1_ADDR    = 0x00;
        internal const int A2D_REX_SWITCH2_ADDR    = 0x01;
        internal const int A2D_DOOR_SWITCH1_ADDR   = 0x02;
        internal const int A2D_DOOR_SWITCH2_ADDR   = 0x03;
        internal const int A2D_RESET_SWITCH_ADDR   = 0x04;
        internal const int A2D_TAMPER_SWITCH_ADDR  = 0x05;
        internal const int A2D_AC_FAILURE_ADDR     = 0x06;
        internal const int A2D_BATTERY_FAILURE_ADDR= 0x07;
        
        /// <summary>
        /// The V-200 channels continue from 8 to 0x17, so V-200 input n is channel n + 7.
        /// </summary>
        internal const int V200_A2D_IN1_ADDR  = 0x08;
        internal const int V200_A2D_IN2_ADDR  = 0x09;
        internal const int V200_A2D_IN3_ADDR  = 0x0a;
        internal const int V200_A2D_IN4_ADDR  = 0x0b;
        internal const int V200_A2D_IN5_ADDR  = 0x0c;
        internal const int V200_A2D_IN6_ADDR  = 0x0d;
        internal const int V200_A2D_IN7_ADDR  = 0x0e;
        internal const int V200_A2D_IN8_ADDR  = 0x0f;
        internal const int V200_A2D_IN9_ADDR  = 0x10;
        internal const int V200_A2D_IN10_ADDR = 0x11;
        internal const int V200_A2D_IN11_ADDR = 0x12;
        internal const int V200_A2D_IN12_ADDR = 0x13;
        internal const int V200_A2D_IN13_ADDR = 0x14;
        internal const int V200_A2D_IN14_ADDR = 0x15;
        internal const int V200_A2D_IN15_ADDR = 0x16;
        internal const int V200_A2D_IN16_ADDR = 0x17;
        
        /// <summary>
        /// The V-300 and V-1000 inputs use channels 0 and 2, skipping 1.
        /// </summary>
        internal const int V300_A2D_IN1_ADDR =     0x00;
        internal const int V300_A2D_IN2_ADDR =     0x02;

        internal const int V1000_A2D_IN1_ADDR  =      0x00;
        internal const int V1000_A2D_IN2_ADDR  =      0x02;
        
        internal const int MEMORY_DATA_SIZE = 23;
        
        internal const int ROM_MEMORY_TYPE = 1;
        internal const int EEPROM_MEMORY_TYPE = 2;
        internal const int RAM_MEMORY_TYPE = 3;
        
        /// <summary>
        /// Steps differ by model: 24 for the V-200 and 8 for the V-100 and V-300, so a debounce
        /// value has to be paired with the step for its model.
        /// </summary>
        internal const int TIMER_STEP            = 25;
        internal const int V200_DEBOUNCE_TIME_STEP = 24;
        internal const int V100_V300_DEB_TIME_STEP = 8;
        
        /// <summary>
        /// 12 × 8 and 4 × 24 both come to 96, so the two defaults are the same when multiplied by
        /// their models' steps.
        /// </summary>
        internal const int DEFAULT_V100_V300_DEBOUNCE = 12;
        internal const int DEFAULT_V200_DEBOUNCE = 4;
    }
}
