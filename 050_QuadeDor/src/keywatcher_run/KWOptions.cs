/*
 * Shared fixed settings for the keywatcher code.
 */
namespace QuadeDor.keywatcher_run
{
    internal static class KWOptions
    {
        internal const int TIME_READ_EVENTS_STATES = 5000;
        /// <summary>
        /// A DateTime format that gives a 17-digit timestamp down to milliseconds.
        /// </summary>
        internal const string TRANSACTION_FORMAT = "yyyyMMddHHmmssfff";
    }
}
