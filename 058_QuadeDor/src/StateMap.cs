/*
 * Holds three fixed tables of state names, for system troubles, areas and zones, where a name's
 * index is its bit position in the status bytes as the inline comments mark them. Empty entries
 * hold places for unnamed bits, so later names keep their positions. The fields are readonly, but
 * their elements can still be changed by any code in the assembly.
 */
namespace QuadeDor
{
    static class StateMap
    {
        /// <summary>
        /// From index 24 the comments switch to bytes 4 and 5: MODULE_TAMPER at index 24 is byte 4
        /// bit 0, and MODULE_COM_ERR at index 38 is byte 5 bit 6. The index divided by eight
        /// matches the commented byte only for the first 24 entries.
        /// </summary>
        internal static readonly string[] System = {
            "TR_SYSTEM",        //byte 0 bit 0
            "TR_DIALER",        //byte 0 bit 1
            "TR_MODULE",        //byte 0 bit 2
            "TR_BUS_COMM",      //..
            "TR_ZONE_TAMPER",
            "TR_ZONE_BATTERY",
            "TR_ZONE_FAULT",
            "TR_TIME_LOSS",
            "TR_AC",
            "BATTERY_FAIL",
            "AUX_LIMIT",
            "BELL_LIMIT",
            "BELL_ABSENT",
            "ROM_ERROR",
            string.Empty,
            string.Empty,       //..byte 1 bit 7

            "TR_TLM",           //byte 2 bit 0
            "FAIL_COMM_TEL1",
            "FAIL_COMM_TEL2",
            "FAIL_COMM_TEL3",
            "FAIL_COMM_TEL4",   //byte 2 bit 4
            "FAIL_COMM_PC",
            string.Empty,
            string.Empty,       //..byte 2 bit 7

            "MODULE_TAMPER",    //byte 4 bit 0
            "MODULE_ROM_ERR",
            "MODULE_TLM",
            "MODULE_COMM",
            "MODULE_PRINTER",
            "MODULE_AC",
            "MODULE_BATTERY",
            "MODULE_AUX",       //..byte 4 bit 7
            "MISSING_KEYPAD",   //byte 5 bit 0
            "MISSING_MODULE",
            string.Empty,
            string.Empty,
            "BUS_GLOBAL_FAIL",
            "BUS_OVERLOAD",
            "MODULE_COM_ERR",//..byte 5 bit 6
        };

        /// <summary>
        /// Counting eight names to a byte, ZONE_SUPERVISION is index 23, which is byte 2 bit 7,
        /// though the blank line groups it with the next byte. Likewise REFRESH_ZONE is byte 3 bit
        /// 7, TX_DELAY_FINISH is byte 4 bit 7, and ALL_ZONES_CLOSE at index 44 is byte 5 bit 4.
        /// </summary>
        internal static readonly string[] Area = {
            "ARMED",            //byte 0 bit 0
            "ARMED_AWAY",
            "ARMED_STAY",
            "ARMED_NO_ENTRY",
            "WAS_ALARM",
            "SILENT_ALARM",
            "AUDIBLE_ALARM",
            "FIRE_ALARM",       //..byte 0 bit 7

            "READY_TO_ARM",     //byte 1 bit 0
            "EXIT_DELAY",
            "ENTRY_DELAY",
            "TROUBLE",
            "ALARM_IN_MEMORY",
            "ZONE_BYPASS",
            "PROGRAMMING",
            "LOCK_OUT",         //..byte 1 bit 7

            "IZ_ENGAGE",        //byte 2 bit 0
            "FIRE_DELAY_PROC",
            "AUTO_ARM_ENGAGE",
            "VOICE_ARMING",
            "ZONE_TAMPER",
            "ZONE_LOW",
            "ZONE_LOOP",

            "ZONE_SUPERVISION",
            "CANCEL_ALARM",
            "RECENTLY_CLOSE",
            "STAY_ARMING",
            "REMOTE_ARMING",
            "FOLLOW_DELAY",
            "POLICE_DELAY",
            "PANIC_ALARM",

            "REFRESH_ZONE",
            "IZ_DELAY_FINISH",
            "EX_DELAY_FINISH",
            "EN_DELAY_FINISH",
            "ALM_DUR_FINISH",
            "NM_DELAY_END",
            "FIRE_DELAY_END",
            "AUTO_ARM_REACH",

            "TX_DELAY_FINISH",
            "STAY_READY",
            "FORCE_READY",
            "BYPASS_READY",
            "INHIBIT_READY",
            "ALL_ZONES_CLOSE"
        };

        /// <summary>
        /// The first eight names fill byte 0; ENTRY_DELAY at index 8 starts byte 1, and
        /// GEN_IN_ALARM at index 10 is byte 1 bit 2.
        /// </summary>
        internal static readonly string[] Zone = {
            "OPENED",           //byte 0 bit 0
            "TAMPERED",
            "LOW_BATTERY",
            "SV_TROUBLE",
            "TX_DELAY",
            "SHUTED_DOWN",
            "BYPASSED",
            "IZ_DELAYED",
            "ENTRY_DELAY",      //..byte 1 bit 0

            "PRS_IN_ALARM",     //byte 1 bit 1
            "GEN_IN_ALARM"      //..byte 1 bit 2
        };

    }
}
