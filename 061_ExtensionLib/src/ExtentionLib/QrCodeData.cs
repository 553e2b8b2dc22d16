/*
 * Holds the settings for one code: access scope, pass count, time window, recipient email, per-MAC
 * flags, name and a numeric key.
 */
using System;
using System.Collections.Generic;

namespace ExtentionLib
{
    internal class QrCodeData
    {
        internal bool AccessAnyDevice { get; set; }
        internal bool NoTimeLimit { get; set; }
        /// <summary>
        /// As a byte, the pass count ranges from 0 to 255.
        /// </summary>
        internal byte Passes { get; set; }
        internal DateTime StartTime { get; set; }
        internal DateTime EndTime { get; set; }
        internal string EmailAddress { get; set; }
        internal Dictionary<string, bool> Mac { get; set; }
        internal string Name { get; set; }
        internal uint Key { get; set; }

        internal QrCodeData()
        {
            AccessAnyDevice = false;
            Passes = 0;
            // Defaults to no time limit, so the default StartTime and EndTime (DateTime.MinValue)
            // do not restrict anything.
            NoTimeLimit = true;
            StartTime = new DateTime();
            EndTime = new DateTime();
            EmailAddress = String.Empty;
            Mac = new Dictionary<string, bool>();
            Name = String.Empty;
            Key = 5517840;

        }

        /// <summary>
        /// Returns the last six characters, e.g. "001A2B3C4D5E" gives "3C4D5E". Input shorter than
        /// six gives an empty string, and null throws.
        /// </summary>
        internal static string cutMac (string mac)
        {
            if (mac.Length < 6) return String.Empty;
            return mac.Substring(mac.Length - 6);
        }
    }
}
