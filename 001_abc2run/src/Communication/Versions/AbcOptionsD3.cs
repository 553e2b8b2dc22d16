/*
 * Narrows the C3 option set into one that also reports USART line, GRC, GIP and guard level list
 * support. It keeps the inherited time zone support and answers bank counts from its own smaller
 * table.
 */
using System.Collections.Generic;

namespace abc_2_run.Communication.Versions
{
    class AbcOptionsD3 : AbcOptionsC3
    {
        /// <summary>
        /// This table is separate from the private C3 table and lists only 0x00–0x07, 0x10–0x17,
        /// 0x20–0x27 and 0x30–0x37. A code such as 0x40, which C3 knows, therefore gives 0 here.
        /// </summary>
        private static Dictionary<byte, int> _bankSize = new Dictionary<byte, int>
        {
            { 0x00, 12 }, { 0x01, 24 }, { 0x02, 48 }, { 0x03, 72 }, { 0x04, 96 }, { 0x05, 120 }, { 0x06, 144 }, { 0x07, 168 },
            { 0x10, 11 }, { 0x11, 22 }, { 0x12, 44 }, { 0x13, 66 }, { 0x14, 88 }, { 0x15, 110 }, { 0x16, 132 }, { 0x17, 154 },
            { 0x20, 9 }, { 0x21, 18 }, { 0x22, 36 }, { 0x23, 54 }, { 0x24, 72 }, { 0x25, 90 }, { 0x26, 108 }, { 0x27, 126 },
            { 0x30, 8 }, { 0x31, 16 }, { 0x32, 32 }, { 0x33, 48 }, { 0x34, 64 }, { 0x35, 80 }, { 0x36, 96 }, { 0x37, 112 }
        };

        public override bool SupportUsartLine
        {
            get { return true; }
        }

        public override bool SupportGrc
        {
            get { return true; }
        }

        public override bool SupportGip
        {
            get { return true; }
        }

        public override bool SupportGuardLevelList
        {
            get { return true; }
        }

        public override int GetNumberOfBanksCards(byte ramMap)
        {
            int bankSize = 0;
            // Replaces the C3 lookup entirely, so the C3 table is never consulted for this type:
            // 0x00 yields 12 here but 18 in C3.
            return _bankSize.TryGetValue(ramMap, out bankSize) ? bankSize : 0;
        }
    }
}
