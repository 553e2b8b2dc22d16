/*
 * Pairs a MAC address string with a caption. Equality and hashing use the MAC alone, so items
 * behave as keys by address in collections.
 */
using System;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Class to contain a MAC address and a description
    /// </summary>
    public class MacAddressItem
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MacAddressItem() { }
        
        /// <summary>
        /// Constructor with assignment
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="caption"></param>
        public MacAddressItem(string mac, string caption)
        {
            Mac = mac;
            Caption = caption;
        }

        /// <summary>
        /// String containing MAC address
        /// </summary>
        public string Mac { get; set; }
        
        /// <summary>
        /// String containing description related to above MAC address
        /// </summary>
        public string Caption { get; set; }

        // required methods
        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a derived instance never equals a base one.
            // Mac strings compare ordinally and case-sensitively: "AA-BB" does not equal "aa-bb",
            // while two items with a null Mac are equal.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            MacAddressItem item = (MacAddressItem)obj;
            return Mac == item.Mac; // don't check on caption.
        }

        public override int GetHashCode()
        {
            // Hashes only Mac to stay consistent with Equals, and a null Mac maps to 0.
            return Mac == null ? 0 : Mac.GetHashCode();
        }
    }
}
