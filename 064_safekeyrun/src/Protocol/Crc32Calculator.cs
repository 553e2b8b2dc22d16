// The request checksum the provider sends as ParamCRC (no part holds this class): CRC-32 (IEEE
// 802.3, as in zip) of the text's UTF-8 bytes.
using System.Text;

namespace safekey.run.Protocol
{
    internal class Crc32Calculator
    {
        private static readonly uint[] TABLE = new uint[256];

        static Crc32Calculator()
        {
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                TABLE[i] = c;
            }
        }

        internal uint Calculate(string text)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(text))
                crc = TABLE[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }
    }
}
