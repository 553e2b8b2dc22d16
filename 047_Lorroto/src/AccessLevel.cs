using System.Collections.Generic;

namespace Lorroto
{
    /// <summary>
    /// Access level, specifying a HID card numeber and
    /// </summary>
    class AccessLevel
    {
        /// <summary>
        /// Items keep the order they were added, which is the order they appear in the output.
        /// </summary>
        List<string> _accessLevelItems;

        /// <summary>
        /// MAC
        /// </summary>
        internal string ControllerMAC
        {
            get;
            private set;
        }

        /// <summary>
        /// Intellect ID
        /// </summary>
        internal string IntellectID
		{
			get;
			private set;
		}

        /// <summary>
        /// HID ID
        /// </summary>
        internal int HidID
        {
            get;
            private set;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="intellectID"></param>
        /// <param name="hidID"></param>
        public AccessLevel(string mac, string intellectID, int hidID)
        {
            _accessLevelItems = new List<string>();

            ControllerMAC = mac;
            IntellectID = intellectID;
            HidID = hidID;
        }

        /// <summary>
        /// Duplicates are not checked.
        /// </summary>
        internal void AddItem(string item)
        {
            _accessLevelItems.Add(item);
        }
        /// <summary>
        /// Produces the HID ID followed by the items, separated by spaces and ending with a
        /// trailing space.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} ", HidID, string.Join(" ", _accessLevelItems.ToArray()));
        }
    }
}
