/*
 * Names the status bits and function codes of the V-1000. Each point has a status bit with its
 * alarm bit right after it (0/1, 2/3, 8/9, 10/11, 12/13), and bits 4 to 7 go unused. The function
 * codes run from 0 to 13 without gaps.
 */
namespace Lorroto.VertXUtils
{
    class V1000Consts
    {
        internal const int INPUT_POINT1_STATUS_BIT          = 0;
        internal const int INPUT_POINT1_ALARM_STATUS_BIT    = 1;   
        internal const int INPUT_POINT2_STATUS_BIT          = 2;   
        internal const int INPUT_POINT2_ALARM_STATUS_BIT    = 3;   
        internal const int TAMPER_SWITCH_STATUS_BIT         = 8;  
        internal const int TAMPER_SWITCH_ALARM_STATUS_BIT   = 9;  
        internal const int AC_FAILURE_STATUS_BIT            = 10;  
        internal const int AC_FAILURE_ALARM_STATUS_BIT      = 11;  
        internal const int BATTERY_SWITCH_STATUS_BIT        = 12;  
        internal const int BATTERY_SWITCH_ALARM_STATUS_BIT  = 13;

        /// <summary>
        /// Codes 0 and 1 operate the relays, 2 to 6 suppress messages, 7 to 11 enable actions, and
        /// 12 and 13 disable the relays.
        /// </summary>
        internal const int RELAY1_FC                        = 0;

        internal const int RELAY2_FC                        = 1;

        internal const int SUPPRESS_INPUT_POINT1_MESSAGES_FC = 2;

        internal const int SUPPRESS_INPUT_POINT2_MESSAGES_FC = 3;

        internal const int SUPPRESS_TAMPER_MESSAGES_FC       = 4;

        internal const int SUPPRESS_AC_FAIL_MESSAGES_FC      = 5;

        internal const int SUPPRESS_BATTERY_FAIL_MESSAGES_FC = 6;

        internal const int ENABLE_INPUT_POINT1_ACTION_FC     = 7;

        internal const int ENABLE_INPUT_POINT2_ACTION_FC     = 8;

        internal const int ENABLE_TAMPER_ACTION_FC           = 9;

        internal const int ENABLE_AC_FAIL_ACTION_FC         = 10;

        internal const int ENABLE_BATTERY_FAIL_ACTION_FC    = 11;

        internal const int DISABLE_RELAY1_FC                = 12;

        internal const int DISABLE_RELAY2_FC                = 13;
    }
}
