/*
 * Decodes one AVL record starting at a caller-owned offset and moves that offset past the record,
 * so packet parsers can read records back to back. Fields come in a fixed order: timestamp,
 * priority, a GPS block, event IO ID, a property count and then the property groups. A short
 * buffer, a rejected coordinate or a count mismatch makes TryParse return false with a null
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Device.Location;

namespace Protocol
{
    internal sealed class AVLRecord
    {
        private static readonly DateTime BEGIN_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal readonly EventIOIDs EventIOID;
        internal readonly DateTime Timestamp;
        internal readonly AVLPriority Priority;
        internal readonly GeoCoordinate Coords;

        internal readonly IReadOnlyList<AVLProperty> Properties;

        private AVLRecord(EventIOIDs eventIOID, DateTime timestamp, AVLPriority priority, GeoCoordinate coords, IEnumerable<AVLProperty> properties)
        {
            EventIOID = eventIOID;
            Timestamp = timestamp;
            Priority = priority;
            Coords = coords;
            Properties = properties.ToList();
        }

        public override string ToString()
        {
            return string.Format("{0}({1}). Geo: {2}. At {3}. Props: {4}", EventIOID, Priority, Coords, Timestamp, Properties.Count);
        }

        internal static bool TryParse(byte[] raw, ref Int32 parseOffset, out AVLRecord result)
        {
            try
            {
            // The timestamp is milliseconds since the Unix epoch in UTC, converted to the host's
            // local time.
            DateTime timestamp = (BEGIN_TIME.AddMilliseconds((Int64)raw.GetUInt64Reversed(ref parseOffset))).ToLocalTime();
            AVLPriority priority = (AVLPriority)raw[parseOffset++];

            GeoCoordinate coords = null;
            Int32 lon = unchecked((Int32)raw.GetUInt32Reversed(ref parseOffset));
            Int32 lat = unchecked((Int32)raw.GetUInt32Reversed(ref parseOffset));
            UInt16 alt = raw.GetUInt16Reversed(ref parseOffset);
            UInt16 angle = raw.GetUInt16Reversed(ref parseOffset);
            Byte sats = raw[parseOffset++];
            UInt16 spd = raw.GetUInt16Reversed(ref parseOffset);
            // A longitude and latitude both zero is treated as no position, so Coords stays null.
            if (lon != 0 || lat != 0)
            {
                // Coordinates are signed integers in units of 1e-7 degree, so 254000000 becomes
                // 25.4. Accuracy is fixed at 1. GeoCoordinate throws ArgumentOutOfRangeException,
                // which the ArgumentException handler catches, for latitude beyond ±90 or
                // longitude beyond ±180.
                coords = new GeoCoordinate(lat / (10000D * 1000D), lon / (10000D * 1000D), alt, 1D, 1D, spd, angle);
            }

            EventIOIDs eventIOID = (EventIOIDs)raw.GetUInt16Reversed(ref parseOffset);
            List<AVLProperty> properties = new List<AVLProperty>();

            UInt16 propertyes = raw.GetUInt16Reversed(ref parseOffset);
            {
                // Groups are read in the order 1, 2, 4, 8 and then null, each starting where the
                // previous one stopped; their combined count must equal the declared total.
                properties.AddRange(AVLProperty.Parse(raw, 1, ref parseOffset));                
                properties.AddRange(AVLProperty.Parse(raw, 2, ref parseOffset));
                properties.AddRange(AVLProperty.Parse(raw, 4, ref parseOffset));
                properties.AddRange(AVLProperty.Parse(raw, 8, ref parseOffset));
                properties.AddRange(AVLProperty.Parse(raw, null, ref parseOffset));

                if (properties.Count != propertyes)
                {
                    result = null;
                    return false;
                }
            }

            result = new AVLRecord(eventIOID, timestamp, priority, coords, properties);
            return true;
            }
            catch (IndexOutOfRangeException)
            {
                // A read past the buffer end throws here, so a truncated record fails the parse
                // instead of throwing.
                result = null;
                return false;
            }
            catch (ArgumentException)
            {
                result = null;
                return false;
            }
        }
    }
}
