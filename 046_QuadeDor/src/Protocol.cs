/*
 * Wire-level constants for the panel protocol. PacketType maps each packet type character to a
 * name, Commands holds request strings, and EventSection holds the two-letter keys of event parts.
 * Strings containing {0} are String.Format templates whose placeholder takes a zone, group or user
 * number.
 */
using System;

namespace QuadeDor {
    static class Protocol {
        /// <summary>
        /// Each member's underlying value is its character code, so casting a received char gives
        /// the type directly. For example, 'C' (67) casts to CONTROL.
        /// </summary>
        internal enum PacketType {
            POS_ACK = '8',
            REJECT = '9',
            CONTROL = 'C',
            NEW_EVENT = 'N',
            OLD_EVENT = 'O',
            CONFIG = '@',
            PIN = '?',
            ID = '#',
            ASCII = 'A',
            EXTEND = 'X',
        }

        internal static class Commands {
            internal const String POSITIVE_RESPONSE = "8";
            internal const String NEGATIVE_RESPONSE = "9";

            internal const String SEND_TIME = "TD*";
            /// <summary>
            /// The send and read templates differ only by the trailing '*'.
            /// </summary>
            internal const String SEND_USER_FORMAT = "UR{0}*";
            internal const String READ_USER_FORMAT = "UR{0}";

            internal const String ZONE_UNOMIT_FORMAT = "SB{0}*0"; //0-unomit 1-omit
            internal const String ZONE_OMIT_FORMAT = "SB{0}*1"; //0-unomit 1-omit

            /// <summary>
            /// The digit after '*' selects the mode from 0 to 5. For example,
            /// String.Format(GROUP_SET_FORMAT, 3) gives "SA3*1".
            /// </summary>
            internal const String GROUP_UNSET_FORMAT = "SA{0}*0";
            internal const String GROUP_SET_FORMAT = "SA{0}*1";
            internal const String GROUP_PART_SET_FORMAT = "SA{0}*2";
            internal const String GROUP_SYSTEM_RESET_FORMAT = "SA{0}*3";
            internal const String GROUP_ABORT_SET_FORMAT = "SA{0}*4";
            internal const String GROUP_FORCE_SET_FORMAT = "SA{0}*5";

            /// <summary>
            /// Status queries are "ZS" plus a category digit from 1 to 7, plus "01" or "02" for the
            /// more specific forms.
            /// </summary>
            internal const String ZONE_STATUS_1 = "ZS1";
            internal const String ZONE_STATUS_2 = "ZS2";

            internal const String ZONE_STATUS_ALARM_1 = "ZS101";
            internal const String ZONE_STATUS_ALARM_2 = "ZS102";

            internal const String ZONE_STATUS_OPEN_1 = "ZS201";
            internal const String ZONE_STATUS_OPEN_2 = "ZS202";

            internal const String ZONE_STATUS_OCSC_1 = "ZS301";
            internal const String ZONE_STATUS_OCSC_2 = "ZS302";

            internal const String ZONE_STATUS_LOW_HIGHT_1 = "ZS401";
            internal const String ZONE_STATUS_LOW_HIGHT_2 = "ZS402";

            internal const String ZONE_STATUS_OMITTED_1 = "ZS501";
            internal const String ZONE_STATUS_OMITTED_2 = "ZS502";

            internal const String ZONE_STATUS_MASK_1 = "ZS601";
            internal const String ZONE_STATUS_MASK_2 = "ZS602";

            internal const String ZONE_STATUS_FAULT_1 = "ZS701";
            internal const String ZONE_STATUS_FAULT_2 = "ZS702";

            /// <summary>
            /// "SA" is a prefix of SA91, SA92 and every group template, so a prefix test on it
            /// matches all of them.
            /// </summary>
            internal const String GROUP_STATUS_SET = "SA";
            internal const String GROUP_STATUS_ALARM = "SA91";
            internal const String GROUP_STATUS_READY = "SA92";


            internal const String OUTPUT_STATUS = "OR1000";
            /// <summary>
            /// OUTPUT_CONTROLL1 is OUTPUT_STATUS followed by '*'.
            /// </summary>
            internal const String OUTPUT_CONTROLL1 = "OR1000*";
            internal const String OUTPUT_CONTROLL2 = "OR1001*";
        }

        internal static class EventSection {
            internal const String GROUP = "ri";
            internal const String USER = "id";
            internal const String PERIPHIRAL = "pi";
        }
    }
}
