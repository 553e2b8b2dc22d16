/*
 * Override keys for reader behaviour, with no leading underscore. OUTPUT and OUTPUT_TIME share
 * names with ReaderParams entries but not values, for example output here against _output there.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class ReaderOverrideParams
    {
        internal const string DOUBLE_USER_AUTHENTICATION_NUMBER = "double_user_authentication_number";
        internal const string OUTPUT = "output";
        internal const string OUTPUT_TIME = "output_time";
        /// <summary>
        /// The LED and beeper settings each come as a time key plus a multiplication key.
        /// </summary>
        internal const string LED_COLOR = "led_color";
        internal const string LED_TIME = "led_time";
        internal const string LED_MULTIPLICATION = "led_multiplication";
        internal const string BEEPER_TIME = "beeper_time";
        internal const string BEEPER_MULTIPLICATION = "beeper_multiplication";
        internal const string WAIT_FOR_PASS_ENABLE = "wait_for_pass_enable";
        internal const string WAIT_FOR_PASS_LOG = "wait_for_pass_log";
        internal const string NO_ENTRY_LOG = "no_entry_log";
    }
}
