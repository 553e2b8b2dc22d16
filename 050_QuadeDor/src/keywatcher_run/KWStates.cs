/*
 * State names shared by objects and their reactions; each value equals its constant name, so
 * states are compared as plain strings.
 */
namespace QuadeDor.keywatcher_run
{
    internal static class KWStates
    {
        // Состояния объектов и реакций объектов
        internal const string NOLINK = "NOLINK";
        internal const string NORMAL = "NORMAL";
        internal const string ALARM = "ALARM";
        internal const string USE = "USE";
        internal const string INVENTORY = "INVENTORY";
        internal const string BLOCKED = "BLOCKED";
        internal const string UNKNOWN = "UNKNOWN";
    }
}
