/*
 * Holds one snapshot of panel state: date, two event pointers, three power levels, a system string
 * array, and string arrays per area, zone, key switch and door keyed by number. The constructor
 * starts every collection empty, so a fresh instance holds no null collections.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor
{
    internal class EvoState
    {
        internal DateTime Date { get; set; }
        internal UInt16 EventPointer { get; set; }
        internal UInt16 EventBusPointer { get; set; }
        internal Byte ACLevel { get; set; }
        internal Byte BattLevel { get; set; }
        internal Byte DCLevel { get; set; }
        internal String[] System { get; set; }

        internal Dictionary<int, String[]> Areas { get; set; }
        internal Dictionary<int, String[]> Zones { get; set; }
        internal Dictionary<int, String[]> KeySw { get; set; }
        internal Dictionary<int, String[]> Doors { get; set; }

        internal EvoState()
        {
            System = new String[0];
            Areas = new Dictionary<int, String[]>();
            Zones = new Dictionary<int, string[]>();
            KeySw = new Dictionary<int, string[]>();
            Doors = new Dictionary<int, string[]>();
        }
    }
}
