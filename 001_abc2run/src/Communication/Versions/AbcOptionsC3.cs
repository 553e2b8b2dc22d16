/*
 * Extends the AbcOptions13 option set so that it reports time zone support and answers bank counts
 * for a RAM map byte from a fixed table, returning 0 for any byte it does not list.
 */
using System.Collections.Generic;

namespace abc_2_run.Communication.Versions
{
    internal class AbcOptionsC3 : AbcOptions13
    {
        /// <summary>
        /// Keys are the ramMap bytes accepted by GetNumberOfBanksCards, and a byte not listed here
        /// yields 0. The field is private, so a subclass cannot see it and needs its own table.
        /// </summary>
        private static Dictionary<byte, int> _bankSize = new Dictionary<byte, int>
        {
            { 0x00, 18 }, { 0x01, 36 }, { 0x02, 72 }, { 0x03, 108 }, { 0x04, 144 }, { 0x05, 180 }, { 0x06, 216 }, { 0x07, 252 },
            { 0x10, 15 }, { 0x11, 30 }, { 0x12, 60 }, { 0x13, 90 }, { 0x14, 120 }, { 0x15, 150 }, { 0x16, 180 }, { 0x17, 210 },
            { 0x20, 13 }, { 0x21, 26 }, { 0x22, 52 }, { 0x23, 78 }, { 0x24, 104 }, { 0x25, 130 }, { 0x26, 156 }, { 0x27, 182 },
            { 0x30, 12 }, { 0x31, 24 }, { 0x32, 48 }, { 0x33, 72 }, { 0x34, 96 }, { 0x35, 120 }, { 0x36, 144 }, { 0x37, 168 },
            { 0x40, 12 }, { 0x41, 24 }, { 0x42, 48 }, { 0x43, 72 }, { 0x44, 96 }, { 0x45, 120 }, { 0x46, 144 }, { 0x47, 168 },
            { 0x50, 11 }, { 0x51, 22 }, { 0x52, 44 }, { 0x53, 66 }, { 0x54, 88 }, { 0x55, 110 }, { 0x56, 132 }, { 0x57, 154 },
            { 0x60, 10 }, { 0x61, 20 }, { 0x62, 40 }, { 0x63, 60 }, { 0x64, 80 }, { 0x65, 100 }, { 0x66, 120 }, { 0x67, 140 },
            { 0x70, 9 }, { 0x71, 18 }, { 0x72, 36 }, { 0x73, 54 }, { 0x74, 72 }, { 0x75, 90 }, { 0x76, 108 }, { 0x77, 126 }
        };

        public override bool SupportTimeZones
        {
            get { return true; }
        }

        public override int GetNumberOfBanksCards(byte ramMap)
        {
            int bankSize = 0;
            // TryGetValue leaves bankSize at 0 on a miss, and the ternary also returns 0 then. For
            // example, 0x03 yields 108, while 0x08 is absent and yields 0.
            return _bankSize.TryGetValue(ramMap, out bankSize) ? bankSize : 0;
        }
    }
}
