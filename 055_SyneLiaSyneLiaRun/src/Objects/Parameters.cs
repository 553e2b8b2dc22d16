/*
 * String constants for reader event actions and for the settings keys read from the reader's
 * parameter message.
 */
namespace SyneLia.SyneLiaRun.Objects
{
    internal static class ReaderEvents
    {
        internal const string INFO = "INFO";
        internal const string ERROR = "ERROR";
		internal const string CARD_PRESENTED = "CARD_PRESENTED";
    }

    internal static class ReaderParams
    {
        /// <summary>
        /// Its value is appended to "COM" to form the port name, so a value of 3 opens COM3.
        /// </summary>
        internal const string COM_PORT = "_com_port";
		internal const string DONT_INVERT_CARD = "_dont_invert_card";
		internal const string CARDS_IN_HEX = "_cards_in_hex";
	}
}
