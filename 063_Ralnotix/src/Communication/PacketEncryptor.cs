using System.Collections.Generic;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Framing bytes, the cipher and the escaping of a frame. A frame is STX .. ETX; inside it
    /// STX, ETX and DLE are sent as DLE followed by the byte XOR 0x40, so an ETX inside a frame is
    /// never raw. The cipher is a byte stream keyed by the session key (the panel's RID): it
    /// leaves STX, the encryption mark at index 1 and ETX as they are.
    /// </summary>
    internal static class PacketEncryptor
    {
        internal const byte STX = 0x02;
        internal const byte ETX = 0x03;
        internal const byte DLE = 0x10;

        private const byte ESCAPE_XOR = 0x40;

        internal static void Encode(ushort key, byte[] data)
        {
            crypt(key, data);
        }

        internal static void Decode(ushort key, byte[] data)
        {
            crypt(key, data);
        }

        /// <summary>XOR with a linear congruential key stream seeded by the key, from index 2 to the byte before ETX.</summary>
        private static void crypt(ushort key, byte[] data)
        {
            uint state = key;
            for (int i = 2; i < data.Length - 1; i++)
            {
                state = state * 1103515245 + 12345;
                data[i] ^= (byte)(state >> 16);
            }
        }

        /// <summary>The frame data[offset..offset+count) with its inner special bytes escaped; its first and last byte are the frame's own.</summary>
        internal static byte[] EscapeSpecial(byte[] data, int offset, int count)
        {
            var result = new List<byte>(count + 8);
            for (int i = offset; i < offset + count; i++)
            {
                var b = data[i];
                var inner = i > offset && i < offset + count - 1;
                if (inner && (b == STX || b == ETX || b == DLE))
                {
                    result.Add(DLE);
                    result.Add((byte)(b ^ ESCAPE_XOR));
                }
                else
                    result.Add(b);
            }
            return result.ToArray();
        }

        internal static byte[] UnescapeSpecial(byte[] data, int offset, int count)
        {
            var result = new List<byte>(count);
            for (int i = offset; i < offset + count; i++)
            {
                if (data[i] == DLE && i + 1 < offset + count)
                    result.Add((byte)(data[++i] ^ ESCAPE_XOR));
                else
                    result.Add(data[i]);
            }
            return result.ToArray();
        }
    }
}
