/*
 * Holds one decoded panel event. Parser fills only the fields found in the packet, so absent ids
 * stay null and Time stays DateTime.MinValue when it is missing or cannot be parsed.
 */
using System;

namespace QuadeDor.Parsing
{
    internal class Event
    {
        public Event()
        {
            Name = string.Empty;
            Zone = null;
            Group = null;
            User = null;
            Peripheral = null;
            Additional = string.Empty;
            Time = DateTime.MinValue;
            ExInfo = string.Empty;
        }

        public string Name { get; set; }
        public int? Zone { get; set; }
        public int? Group { get; set; }
        public int? User { get; set; }
        public int? Peripheral { get; set; }
        /// <summary>
        /// Parser sets Additional and ExInfo only for level 3/4 events; they stay empty otherwise.
        /// </summary>
        public string Additional { get; set; }
        public string ExInfo { get; set; }
        public DateTime Time { get; set; }
    }
}
