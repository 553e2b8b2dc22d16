/*
 * Names reactions as string constants whose values match their identifiers, split into a Child set
 * of lock, shunt, energize, pulse, alarm and mode commands and a WinPak set of three system-wide
 * actions.
 */
namespace WinPak.WinPakRun.Objects {
    internal static class IntellectReacts {
        internal static class Child {
            /// <summary>
            /// Lock, shunt and energize each come paired with their opposite command.
            /// </summary>
            internal const string LOCK = "LOCK";
            internal const string UNLOCK = "UNLOCK";
            internal const string SHUNT = "SHUNT";
            internal const string UNSHUNT = "UNSHUNT";
            internal const string ENERGIZE = "ENERGIZE";
            internal const string DEENERGIZE = "DEENERGIZE";
            internal const string PULSE = "PULSE";
            internal const string RESTORE_TIMEZONE = "RESTORE_TIMEZONE";
            internal const string TIMED_PULSE = "TIMED_PULSE";
            internal const string ACK_ALARM = "ACK_ALARM";
            /// <summary>
            /// Each MODE_ value is its own string, so card-and-PIN and card-or-PIN are told apart
            /// only by text.
            /// </summary>
            internal const string MODE_DISABLE = "MODE_DISABLE";
            internal const string MODE_UNLOCK = "MODE_UNLOCK";
            internal const string MODE_LOCKED = "MODE_LOCKED";
            internal const string MODE_SITE_CODE = "MODE_SITE_CODE";
            internal const string MODE_CARD = "MODE_CARD";
            internal const string MODE_PIN = "MODE_PIN";
            internal const string MODE_CARD_AND_PIN = "MODE_CARD_AND_PIN";
            internal const string MODE_CARD_OR_PIN = "MODE_CARD_OR_PIN";
        }

        /// <summary>
        /// Each value equals its identifier, so renaming one changes the matched text.
        /// </summary>
        internal static class WinPak {
            internal const string SYNC = "SYNC";
            internal const string READ_ACCESS_LEVELS = "READ_ACCESS_LEVELS";
            internal const string WRITE_PERSONS = "WRITE_PERSONS";
        }
    }
}
