using System;
using System.Collections.Generic;

namespace QuadeDor.Base.Utils
{
    /// <summary>
    /// CRC-16 of a frame (polynomial 0x1021, start value 0xFFFF, high bit first).
    /// </summary>
    internal static class Crc
    {
        /// <summary>
        /// Over count bytes from start; a count past the end stops at the end.
        /// </summary>
        public static ushort Calculate(List<byte> data, int start, int count)
        {
            ushort crc = 0xFFFF;
            int end = (int)Math.Min((long)start + count, data.Count);
            for (int i = start; i < end; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int b = 0; b < 8; b++)
                    crc = (crc & 0x8000) != 0 ? (ushort)(crc << 1 ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
