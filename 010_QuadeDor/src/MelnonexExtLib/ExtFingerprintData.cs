/*
 * Declares a settable data holder for one fingerprint record: its channel, reader, time, packet
 * length and number, fingerprint text, card and user. It also declares string constants for action
 * names, action parameter names and one extended parameter name.
 */
using MelnonexExtLib;
using System;

namespace MelnonexExtLib
{
    /// <summary>
    /// Данные финжерпринта
    /// </summary>
    public class FingerprintData
    {
        public int ChannelID { get; set; }
        public DateTime STUTime { get; set; }
        public string ReaderID { get; set; }
        public int PacketLen { get; set; }
        public int PacketNum { get; set; }
        public string FingerPrintInfo { get; set; }
        public string CardNo { get; set; }
        public string UserID { get; set; }
    }
    class ExtActions
    {
        /// <summary>
        /// The value of each action constant is the same text as its name, so it can be sent or
        /// matched as written.
        /// </summary>
        internal const string GET_FINGERPRINTS_DATA = "GET_FINGERPRINTS_DATA";
        internal const string SCAN_FINGERPRINT = "SCAN_FINGERPRINT";
        internal const string SCAN_FINGERPRINT_SUCCESS = "SCAN_FINGERPRINT_SUCCESS";
        internal const string SCAN_FINGERPRINT_ERROR = "SCAN_FINGERPRINT_ERROR";
        internal const string SESSION_ERROR = "SESSION_ERROR";
    }
    class ExtActionParms
    {
        /// <summary>
        /// номер считанного пальца
        /// </summary>
        internal const string FINGER_NUM = "finger_number";
        /// <summary>
        /// данные пальца
        /// </summary>
        internal const string FINGER_DATA = "finger_data";
    }
    class ExtParms
    {
        internal const string FINGERPRINTS = "melnonex_fingerprints";
    }

}
