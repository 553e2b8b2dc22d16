/*
 * Holds state names as constants: connection and arm states in upper case, sensor states
 * capitalised.
 */
namespace QuadeDor
{
    static class State
    {
        internal const string CONNECTED    = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string ARM          = "ARM";
        internal const string DISARM       = "DISARM";

        /// <summary>
        /// These four values differ in case from the matching names in Events, so an ordinal
        /// comparison between them fails.
        /// </summary>
        internal const string Secure = "Secure";
        internal const string Alarm = "Alarm";
        internal const string Supervision = "Supervision";
        internal const string Tamper = "Tamper";
    }
}
