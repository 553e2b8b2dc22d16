/*
 * Builds and parses frames of a serial protocol made of START_BYTE, address, sequence number,
 * command bytes, a two-byte CRC from Crc.CalcCrc, and END_BYTE. Inside the command and the CRC,
 * bytes 0xE1 to 0xE4 are escaped as 0xE3 followed by their bitwise complement, so these escaped
 * fields never contain the frame markers. GetBytes encodes a packet for writing, and TryParse
 * checks and decodes one received frame. The request subclasses only preset Address and Command.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Packets
{
    internal class Packet
    {
        internal const byte START_BYTE = 0xE1;
        internal const byte END_BYTE = 0xE2;

        internal byte Address { get; set; }
        internal byte Seq { get; set; }
        internal virtual byte[] Command { get; set; }

        internal static bool TryParse(byte[] bytes, out Packet packet)
        {
            packet = null;
            if (bytes[0] != START_BYTE)
                return false;
            if (bytes[bytes.Length - 1] != END_BYTE)
                return false;
            var decodedBytes = decodeCommand(bytes);
            // Six bytes make a frame with an empty command: start, address, sequence, two CRC
            // bytes and end.
            if (decodedBytes.Length < 6)
                return false;
            byte highByte, lowByte;
            // The CRC covers the decoded bytes from the address through the last command byte,
            // which matches what GetBytes hashes, and the two bytes before END_BYTE must equal it.
            Crc.CalcCrc(decodedBytes, 1, decodedBytes.Length - 1 - 3, out highByte, out lowByte);
            if (highByte != decodedBytes[decodedBytes.Length - 3] || lowByte != decodedBytes[decodedBytes.Length - 2])
                return false;
            packet = new Packet();
            packet.Address = bytes[1];
            packet.Seq = bytes[2];
            // The command length is the decoded length minus six framing bytes; for example, a
            // 9-byte decoded frame gives a 3-byte command copied from index 3.
            packet.Command = new byte[decodedBytes.Length - 1 - 1 - 1 - 2 - 1];
            Array.Copy(decodedBytes, 3, packet.Command, 0, packet.Command.Length);
            return true;
        }

        internal string GetBytesAsString()
        {
            var bytes = GetBytes();
            StringBuilder builder = new StringBuilder();
            foreach (var b in bytes)
            {
                // Each byte is written in hex without zero padding and followed by a space, so
                // 0x0A prints as A and a space.
                builder.AppendFormat("{0:X} ", b);
            }
            return builder.ToString();
        }

        public override string ToString()
        {
            return string.Format("Address: {0} Seq {1}", this.Address, this.Seq);
        }

        internal byte[] GetBytes()
        {
            List<byte> packet = new List<byte>
                                 {
                                     START_BYTE,
                                     this.Address,
                                     this.Seq
                                 };
            packet.AddRange(encodeCommand(this.Command));

            var bytesForCrc = new List<byte>
                              {
                                  START_BYTE,
                                  this.Address,
                                  this.Seq
                              };
            bytesForCrc.AddRange(this.Command);
            var crcArray = bytesForCrc.ToArray();

            byte crcHigh;
            byte crcLow;
            // Hashes the address, sequence and raw command bytes, skipping START_BYTE at index 0;
            // the CRC is computed before any escaping.
            Crc.CalcCrc(crcArray, 1, crcArray.Length - 1, out crcHigh, out crcLow);
            packet.AddRange(encodeByte(crcHigh));
            packet.AddRange(encodeByte(crcLow));
            packet.Add(END_BYTE);
            return packet.ToArray();
        }

        private static byte[] encodeCommand(byte[] bytes)
        {
            var res = new List<byte>();
            for (int i = 0; i < bytes.Length; i++)
            {
                res.AddRange(encodeByte(bytes[i]));
            }
            return res.ToArray();
        }

        private static List<byte> encodeByte(byte val)
        {
            var res = new List<byte>();
            if (val == 0xe1 || val == 0xe2 || val == 0xe3 || val == 0xe4)
            {
                res.Add(0xe3);
                // Example: 0xE1 is sent as 0xE3 0x1E, and decodeCommand restores it by
                // complementing the byte that follows 0xE3.
                res.Add((byte)~val);
                return res;
            }
            res.Add(val);
            return res;
        }

        private static byte[] decodeCommand(byte[] bytes)
        {
            var res = new List<byte>();
            for (int i = 0; i < bytes.Length; i++)
            {
                // The whole frame passes through here; the start and end markers are not 0xE3, so
                // they are kept as they are.
                if (bytes[i] != 0xe3)
                {
                    res.Add(bytes[i]);
                }
                else
                {
                    res.Add((byte)~bytes[i + 1]);
                    i++;
                }
            }
            return res.ToArray();
        }

        /// <summary>
        /// Reads the CRC from the end of an encoded frame, undoing any escapes, and reports how
        /// many encoded bytes it took. Example: a frame ending 0xE3 0x1E 0x42 END_BYTE gives low
        /// 0x42, high 0xE1 and crcLength 3.
        /// </summary>
        private static void extractCrcInfo(byte[] bytes, out byte highCrcFromPacket, out byte lowCrcFromPacket, out int crcLength)
        {
            crcLength = 0;
            if (bytes[bytes.Length - 1 - 2] == 0xe3)
            {
                lowCrcFromPacket = (byte)~bytes[bytes.Length - 1 - 1];
                crcLength = 2;
            }
            else
            {
                lowCrcFromPacket = bytes[bytes.Length - 1 - 1];
                crcLength = 1;
            }

            if (bytes[bytes.Length - 1 - crcLength - 2] == 0xe3)
            {
                highCrcFromPacket = (byte)~bytes[bytes.Length - 1 - crcLength - 1];
                crcLength += 2;
            }
            else
            {
                highCrcFromPacket = bytes[bytes.Length - 1 - crcLength - 1];
                crcLength += 1;
            }
        }
    }
}
