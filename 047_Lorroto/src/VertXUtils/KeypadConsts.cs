/*
 * Describes how keypad key data is formatted and parsed: one "r" line per key, holding the key's
 * code in hex and its normalized value.
 */
namespace Lorroto.VertXUtils
{
    class KeypadConsts
    {
        internal const string KEYPAD_TYPE_ID = "k";
        
        internal const string KEYPAD_END_INDICATOR = "e";
        
        internal const int KEY_COUNT = 12;
        
        /// <summary>
        /// {0:x} writes lowercase hex, so key 10 with value v gives "r 0xa v".
        /// </summary>
        internal const string KEY_DATA_FORMAT = "r 0x{0:x} {1}";
        
        /// <summary>
        /// A key line has three fields: indicator, value and normalized value. KEYPAD_TYPE_POS
        /// shares index 1 with VALUE_POS.
        /// </summary>
        internal const int KEY_DATA_LEN = 3;
        internal const int INDICATOR_POS = 0;
        internal const int VALUE_POS = 1;
        internal const int NORM_VALUE_POS = 2;
        internal const int KEYPAD_TYPE_POS = 1;
        /// <summary>
        /// The twelve normal values match KEY_COUNT; keys A and B use the same lowercase "0x" form
        /// the format above writes for 10 and 11.
        /// </summary>
        internal const string KEY0_NORM_VAL = "0";
        internal const string KEY1_NORM_VAL = "1";
        internal const string KEY2_NORM_VAL = "2";
        internal const string KEY3_NORM_VAL = "3";
        internal const string KEY4_NORM_VAL = "4";
        internal const string KEY5_NORM_VAL = "5";
        internal const string KEY6_NORM_VAL = "6";
        internal const string KEY7_NORM_VAL = "7";
        internal const string KEY8_NORM_VAL = "8";
        internal const string KEY9_NORM_VAL = "9";
        internal const string KEYA_NORM_VAL = "0xa";
        internal const string KEYB_NORM_VAL = "0xb";
    }
}
