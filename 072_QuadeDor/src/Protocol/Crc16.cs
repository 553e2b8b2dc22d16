/*
 * Computes a table-driven CRC-16 with reflected polynomial 0xA001 and initial value zero (the
 * CRC-16/ARC variant), used to verify TCP AVL frames.
 */
using System;
using System.Linq;

namespace Protocol
{
    internal static class Crc16
    {
        private static readonly UInt16 _polynomial = 0xA001;
        private static readonly UInt16 _initialValue = 0x0000;

        private static UInt16[] _table = new UInt16[256];

        /// <summary>
        /// For each byte value, precomputes the register after eight bit steps, so the checksum
        /// needs one lookup per byte.
        /// </summary>
        static Crc16()
        {            
            for (UInt16 i = 0; i < _table.Length; ++i)
            {
                UInt16 value = 0;
                UInt16 temp = i;
                for (Byte j = 0; j < 8; ++j)
                {
                    if (((value ^ temp) & 0x0001) != 0)
                    {
                        value = (UInt16)((value >> 1) ^ _polynomial);
                    }
                    else
                    {
                        value >>= 1;
                    }
                    temp >>= 1;
                }
                _table[i] = value;
            }
        }

        internal static UInt16 ComputeChecksum(byte[] bytes, Int32 startIndex, Int32 count)
        {
            // Each byte is XORed with the register's low byte to pick a table entry, which is
            // XORed with the register shifted right by 8; a count of zero returns 0.
            UInt16 crc = Enumerable.Range(startIndex, count).Aggregate(_initialValue, (s, v) => (UInt16)((s >> 8) ^ _table[(byte)(s ^ bytes[v])]));
            return crc;
        }
    }
}
