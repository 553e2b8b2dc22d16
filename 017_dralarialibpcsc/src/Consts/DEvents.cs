/*
 * String names for system-message, read, error and card-information events; ONREAD's value is its
 * own name.
 */
namespace dralaria.lib.pcsc.Consts
{
    internal static class DEvents
    {
        internal const string SYS_MSG = "SYSTEM_MSG";
        internal const string ONREAD = nameof(ONREAD);
        internal const string ERROR = "ERROR_MSG";
        internal const string CARD_EVENT = "CARD_INFO";
    }
}
