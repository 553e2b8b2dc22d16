/*
 * Defines the event names as string constants, grouped into connection, alarm, arming, door,
 * short-circuit, tamper and status events. Several come in pairs, where an _OFF value ends the
 * condition its partner reports, such as ALARM and ALARM_OFF or TAMPER and TAMPER_OFF.
 */
namespace QuadeDor.Intellect
{
    internal static class Events
    {
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        /// <summary>
        /// The value differs from the constant name, so code matching event text must compare
        /// against this constant and not against the literal "CONNECT_FAILED".
        /// </summary>
        internal const string CONNECT_FAILED = "SOCKET_LINK_NOT";

        internal const string ALARM = "ALARM";
        internal const string ALARM_OFF = "ALARM_OFF";

        internal const string ARMED = "ARMED";
        internal const string DISARMED = "DISARMED";

        internal const string CLOSED = "CLOSED";
        internal const string ROOM_IS_EMPTY = "ROOM_IS_EMPTY";
        /// <summary>
        /// The text differs from States.LOCKED_PERMANENTLY, so this event and that state are not
        /// the same string.
        /// </summary>
        internal const string PERMAMENTLY_LOCKED = "PERMAMENTLY_LOCKED";
        internal const string MODE_BY_CARD = "MODE_BY_CARD";
        internal const string MODE_BY_PIN = "MODE_BY_PIN";
        internal const string NOT_READY = "NOT_READY";
        internal const string OPENED = "OPENED";
        internal const string OPENED_BY_BUTTON = "OPENED_BY_BUTTON";
        internal const string OPENED_BY_KEY = "OPENED_BY_KEY";
        internal const string OPENED_PERMANENTLY = "OPENED_PERMANENTLY";
        internal const string OPENED_TOO_LONG = "OPENED_TOO_LONG";

        internal const string CLOSED_AFTER_LONG_OPEN = "CLOSED_AFTER_LONG_OPEN";

        internal const string SHORT_CIRCUIT = "SHORT_CIRCUIT";
        internal const string SHORT_CIRCUIT_OFF = "SHORT_CIRCUIT_OFF";

        internal const string TAMPER= "TAMPER";
        internal const string TAMPER_OFF = "TAMPER_OFF";

        /// <summary>
        /// WAITING, WAS_DISCONNECTED, OPENED_NOT_ARMED and SHORT_NOT_ARMED have identically spelled
        /// constants in States, while DISCONNECTED_OFF has none.
        /// </summary>
        internal const string WAITING = "WAITING";
        internal const string WAS_DISCONNECTED = "WAS_DISCONNECTED";
        internal const string DISCONNECTED_OFF = "DISCONNECTED_OFF";
        internal const string OPENED_NOT_ARMED = "OPENED_NOT_ARMED";
        internal const string SHORT_NOT_ARMED = "SHORT_NOT_ARMED";
    }
}
