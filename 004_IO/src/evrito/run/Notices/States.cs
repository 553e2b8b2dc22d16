/*
 * Holds three connection-state names as string constants whose values equal their own names.
 */
using evrito.run.Properties;

namespace evrito.run.Notices
{
    internal class States
    {
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string CONNECTED = "CONNECTED";
        internal const string ALARM = "ALARM";
    }
}
