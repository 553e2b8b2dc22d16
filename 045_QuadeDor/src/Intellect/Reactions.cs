/*
 * Names the reaction commands as string constants for checking state, reconnecting, reading the
 * configuration or users, and opening.
 */
namespace QuadeDor.Intellect
{
    internal static class Reactions
    {
        internal const string CHECK_STATE = "CHECK_STATE";
        internal const string RECONNECT = "RECONNECT";

        internal const string READ_CONFIG = "READ_CONFIG";
        internal const string READ_USERS = "READ_USERS";

        internal const string OPEN = "OPEN";
    }
}
