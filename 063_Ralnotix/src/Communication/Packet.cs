using System.Globalization;
using System.IO;
using System.Text;

namespace Ralnotix.Communication
{
    /// <summary>
    /// One frame of the panel protocol. Its text is STX, the mark DC1 when the frame is encrypted,
    /// the reference number in two digits, the body, the CRC of the reference and body in four hex
    /// digits, ETX: "\x02" "07" "PSTT2?" "1A2B" "\x03". Requests take reference 0..49, the panel's
    /// own events 50 and above.
    /// </summary>
    internal sealed class Packet
    {
        internal const char ENCODED_MARK = (char)17;

        internal byte RefNum { get; private set; }
        internal RalnotixMsg Body { get; private set; }

        /// <summary>Whether the frame travels encrypted (set by the connection from its key).</summary>
        internal bool Encoded { get; set; }

        internal ushort CRC { get; private set; }

        internal Packet(byte refNum, RalnotixMsg body)
        {
            RefNum = refNum;
            Body = body;
        }

        /// <summary>The text the CRC covers: reference and body, in plain text.</summary>
        private string content => RefNum.ToString("00", CultureInfo.InvariantCulture) + Body;

        internal void CalculateCRC()
        {
            CRC = crc16(content);
        }

        internal void CheckCRC()
        {
            var crc = crc16(content);
            if (crc != CRC)
                throw new InvalidDataException(string.Format("CRC {0:X4} instead of {1:X4} in {2}", CRC, crc, this));
        }

        internal string Serialize()
        {
            var text = new StringBuilder();
            text.Append((char)PacketEncryptor.STX);
            if (Encoded)
                text.Append(ENCODED_MARK);
            text.Append(content).Append(CRC.ToString("X4", CultureInfo.InvariantCulture));
            text.Append((char)PacketEncryptor.ETX);
            return text.ToString();
        }

        internal static Packet Deserialize(string text)
        {
            var start = text.Length > 1 && text[1] == ENCODED_MARK ? 2 : 1;
            // STX, reference (2), CRC (4), ETX at least.
            if (text.Length < start + 7 || text[0] != PacketEncryptor.STX || text[text.Length - 1] != PacketEncryptor.ETX)
                throw new InvalidDataException("Malformed packet: " + text);
            byte refNum;
            ushort crc;
            if (!byte.TryParse(text.Substring(start, 2), NumberStyles.None, CultureInfo.InvariantCulture, out refNum)
                || !ushort.TryParse(text.Substring(text.Length - 5, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out crc))
                throw new InvalidDataException("Malformed packet: " + text);
            var body = text.Substring(start + 2, text.Length - 5 - start - 2);
            return new Packet(refNum, (RalnotixMsg)body) { Encoded = start == 2, CRC = crc };
        }

        /// <summary>CRC-16 (polynomial 0x1021, start 0xFFFF) of the UTF-8 text.</summary>
        private static ushort crc16(string text)
        {
            ushort crc = 0xFFFF;
            foreach (var b in Encoding.UTF8.GetBytes(text))
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        public override string ToString()
        {
            return string.Format("#{0} {1}", RefNum, Body);
        }
    }
}
