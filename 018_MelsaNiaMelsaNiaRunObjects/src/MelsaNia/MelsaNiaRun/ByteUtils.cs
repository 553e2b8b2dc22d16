// Byte helpers of the controller packets (declared nowhere in the part): written from their callers
// in Version46 (packets, event ids, serial numbers). Multi-byte numbers go high byte first on the
// wire; the "LH" readers take them low byte first.
using System;
using System.Collections.Generic;
using System.Text;

namespace MelsaNia.MelsaNiaRun
{
    internal static class ByteUtils
    {
        /// <summary>The bytes as hex pairs separated by spaces, e.g. "E1 01 11".</summary>
        internal static string ArrayToHexString(this IEnumerable<byte> data)
        {
            if (data == null) return string.Empty;
            var sb = new StringBuilder();
            foreach (byte b in data)
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>The low byte of value.</summary>
        internal static byte GetFirstByte(int value)
        {
            return (byte)(value & 0xFF);
        }

        /// <summary>The second-lowest byte of value.</summary>
        internal static byte GetSecondByte(int value)
        {
            return (byte)((value >> 8) & 0xFF);
        }

        internal static byte[] ConvertInt32ToByteArray(int value)
        {
            return ConvertUint32ToByteArray(unchecked((uint)value));
        }

        internal static byte[] ConvertUint32ToByteArray(uint value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>length bytes from offset, high byte first.</summary>
        internal static ulong ConvertArrayToUInt64(byte[] data, int offset, int length)
        {
            ulong value = 0;
            for (int i = 0; i < length; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }

        /// <summary>length bytes from offset, high byte first.</summary>
        internal static uint ConvertArrayToUInt32(byte[] data, int offset, int length)
        {
            return (uint)ConvertArrayToUInt64(data, offset, Math.Min(length, 4));
        }

        /// <summary>length bytes from offset, low byte first.</summary>
        internal static uint ConvertArrayToUInt32LH(byte[] data, int offset, int length)
        {
            uint value = 0;
            for (int i = Math.Min(length, 4) - 1; i >= 0; i--)
                value = (value << 8) | data[offset + i];
            return value;
        }
    }

    /// <summary>Bit access on numbers as extension calls (BitUtils holds the static forms).</summary>
    internal static class BitExtensions
    {
        internal static bool GetBit(this int value, int pos)
        {
            return JaldeRen.BitUtils.GetBit(value, pos);
        }

        internal static int SetBit(this int value, int index, bool bit)
        {
            return JaldeRen.BitUtils.SetBit(value, index, bit);
        }
    }
}
