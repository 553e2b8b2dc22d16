/*
 * Holds the settings for one code: device scope, time window, pass count, email, name, a flag map
 * keyed by MAC strings and a numeric key. A static helper trims MAC strings to their last six
 * characters.
 */
using System;
using System.Collections.Generic;

namespace ExtensionLib
{
    class QrCodeData
    {
        internal bool AccessAnyDevice { get; set; }
        internal bool NoTimeLimit { get; set; }
        internal Byte Passes { get; set; }
        internal DateTime StartTime { get; set; }
        internal DateTime EndTime { get; set; }
        internal string EmailAddress { get; set; }
        internal Dictionary<string, bool> Mac { get; set; }
        internal string Name { get; set; }
        internal uint Key { get; set; }

        /// <summary>
        /// Defaults are no time limit, zero passes, default DateTime bounds, empty strings and an
        /// empty map.
        /// </summary>
        internal QrCodeData()
        {
            this.AccessAnyDevice = false;
            this.Passes = 0;
            this.NoTimeLimit = true;
            this.StartTime = new DateTime();
            this.EndTime = new DateTime();
            this.EmailAddress = string.Empty;
            this.Mac = new Dictionary<string, bool>();
            this.Name = string.Empty;
            this.Key = 5517840;
        }

        /// <summary>
        /// Returns the last six characters, e.g. "001A2B3C4D5E" gives "3C4D5E". Shorter input gives
        /// an empty string, and null input throws.
        /// </summary>
        internal static string cutMac(string mac)
        {
            if (mac.Length < 6)
            {
                return string.Empty;
            }
            return mac.Substring(mac.Length - 6);
        }
    }
}
