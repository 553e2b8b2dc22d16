/*
 * Defines the state names as string constants for zones, areas and doors. Most of them match an
 * event name letter for letter.
 */
namespace QuadeDor.Intellect
{
    internal static class States
    {
        internal const string UNKNOWN = "UNKNOWN";

        internal const string NORMAL = "NORMAL";
        internal const string ARMED = "ARMED";
        internal const string ALARM = "ALARM";
        internal const string WAS_DISCONNECTED = "WAS_DISCONNECTED";
        /// <summary>
        /// IS_DISCONNECTED has no event constant with the same text; Events only has DISCONNECTED,
        /// WAS_DISCONNECTED and DISCONNECTED_OFF.
        /// </summary>
        internal const string IS_DISCONNECTED = "IS_DISCONNECTED";
        internal const string TAMPER = "TAMPER";
        internal const string SHORT_CIRCUIT = "SHORT_CIRCUIT";
        internal const string SHORT_NOT_ARMED = "SHORT_NOT_ARMED";

        internal const string CLOSED = "CLOSED";
        internal const string OPENED = "OPENED";
        internal const string OPENED_NOT_ARMED = "OPENED_NOT_ARMED";
        /// <summary>
        /// OPENED_OK, EMPTY and LOCKED_PERMANENTLY have no same-text event, so they cannot be
        /// produced by copying an event string directly.
        /// </summary>
        internal const string OPENED_OK = "OPENED_OK";
        internal const string NOT_READY = "NOT_READY";
        internal const string WAITING = "WAITING";
        internal const string DISARMED = "DISARMED";
        internal const string EMPTY = "EMPTY";
        internal const string OPENED_BY_BUTTON = "OPENED_BY_BUTTON";
        internal const string OPENED_BY_KEY = "OPENED_BY_KEY";
        internal const string OPENED_TOO_LONG = "OPENED_TOO_LONG";
        internal const string MODE_BY_PIN = "MODE_BY_PIN";
        internal const string MODE_BY_CARD = "MODE_BY_CARD";
        internal const string LOCKED_PERMANENTLY = "LOCKED_PERMANENTLY";
        internal const string OPENED_PERMANENTLY = "OPENED_PERMANENTLY";
    }
}
