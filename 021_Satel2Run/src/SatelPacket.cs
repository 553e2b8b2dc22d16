/*
 * Builds and reads Satel frames. GetRawData lays out command, an optional zero byte, payload and a
 * 16-bit checksum, escapes every 0xFE inside that body by following it with 0xF0, and wraps it in
 * two 0xFE header bytes and a 0xFE, 13 footer. TryParse undoes this on received bytes: it checks
 * header, footer and command, removes the escape bytes, checks the length expected for the command
 * and the checksum, and returns a new packet with only the payload.
 */
namespace Satel2Run
{
    using System.Collections.Generic;
    using System.Linq;

    internal class SatelPacket
    {
        internal Proto.Commands Command { get; private set; }

        internal List<byte> Data { get; private set; }

        /// <summary>
        /// Set only by the isVersion2 constructors; it adds a zero byte after the command and is
        /// passed to TryParse as waitingLongerAnswer so the longer answer length is expected.
        /// </summary>
        internal bool Answer32 { get; private set; }

        private SatelPacket()
        {
            Data = new List<byte>();
            Answer32 = false;
        }

        internal SatelPacket(Proto.Commands command) : this()
        {
            Command = command;
        }

        internal SatelPacket(Proto.Commands command, bool isVersion2)
            : this()
        {
            Command = command;
            if (isVersion2)
            {
                Answer32 = true;
            }
        }

        internal SatelPacket(Proto.Commands command, List<byte> data) : this(command)
        {
            Data = data;
        }

        internal SatelPacket(Proto.Commands command, List<byte> data, bool isVersion2) : this(command, isVersion2)
        {
            Data = data;
        }

        private static uint getCrc(IEnumerable<byte> source)
        {
            // Per byte the 16-bit value is rotated left by one, inverted, added to its own high
            // byte and the input byte, then cut back to 16 bits.
            uint res = 0x1472;
            foreach (var tByte in source)
            {
                res = rotateLeftWithCutting(res, 1);
                res = res ^ 0xFFFF;
                // Called with count 8, both shifts are by 8, so tmp is the high byte of res.
                uint tmp = rotateRightWithCutting(res, 8) & 0xFF;
                res = (res + tmp + tByte) & 0xFFFF;
            }

            return res;
        }

        private static List<byte> getCrcAsList(IEnumerable<byte> source)
        {
            var crc = getCrc(source);
            return new List<byte> { (byte)((crc >> 8) & 0xFF), (byte)crc }; // MSB, LSB
        }

        private static uint rotateLeftWithCutting(uint value, int count)
        {
            return ((value << count) | (value >> (16 - count))) & 0xffff;
        }

        private static uint rotateRightWithCutting(uint value, int count)
        {
            return ((value >> count) | (value >> (16 - count))) & 0xffff;
        }

        internal byte[] GetRawData()
        {
            var res = new List<byte> { (byte)Command };
            if (Answer32) // так вот он, флаг версии команды
            {
                res.Add(0); // for version 32
            }

            res.AddRange(Data);

            // The checksum covers command, optional zero byte and payload, and is added before
            // escaping, so escape bytes never enter it.
            res.AddRange(getCrcAsList(res));

            // processing byte - stuffing 
            for (var i = 0; i < res.Count; i++)
            {
                // Inserting after the current index makes the next pass see the 0xF0, so each 0xFE
                // gains exactly one; e.g. 09 FE 01 becomes 09 FE F0 01.
                if (res[i] == 0xFE)
                {
                    res.Insert(i + 1, 0xF0);
                }
            }

            // Header and footer are added after escaping so their 0xFE bytes stay unescaped.
            res.Insert(0, 0xFE);
            res.Insert(0, 0xFE);            
            res.Add(0xFE);
            res.Add(13);

            return res.ToArray();
        }

        internal static ParseResult TryParse(List<byte> raw, out SatelPacket packet, bool waitingLongerAnswer, byte sourceComand)
        {
            packet = null;
            if (raw == null)
            {
                return ParseResult.Null;
            }

            if (raw[0] != 0xFE && raw[1] != 0xFE)
            {
                return ParseResult.BadHeadline;
            }

            if (raw.Count < 7) // minimum
            {
                return ParseResult.BadLength;
            }

            if (raw[raw.Count - 2] != 0xFE && raw[raw.Count - 1] != 13)
            {
                return ParseResult.BadFooter;
            }

            // A different command byte is accepted only when the reply is 0xEF and the sent
            // command is 0x80 or above.
            if (raw[2] != sourceComand) // source command
            {
                if (raw[2] != 0xEF || sourceComand < 0x80) // no big answer
                {
                    return ParseResult.BadSourceCommand;
                }
            }

            // Drops two header and two footer bytes, leaving command, payload and checksum, still
            // escaped.
            var data = raw.GetRange(2, raw.Count - 4);
            for (var i = 0; i < data.Count - 1; i++)
            {
                if (data[i] == 0xFE && data[i + 1] == 0xF0)
                {
                    data.RemoveAt(i + 1);
                }
            }

            // Payload length is the count minus command and two checksum bytes; only a frame whose
            // length matches goes on to the checksum test, while an 0xEE frame with a 20-byte
            // payload is accepted without it.
            if (Proto.GetAnswerLength((Proto.Commands)data[0], waitingLongerAnswer) != data.Count - 3)
            {
                if (data[0] != 0xEE || data.Count - 3 != 20) // long type event has length 20
                {
                    return ParseResult.BadLength;
                }
            }
            else if (((data[data.Count - 2] << 8) | data[data.Count - 1]) != getCrc(data.GetRange(0, data.Count - 2)))
            {
                return ParseResult.BadCrc;
            }

            // The parsed packet keeps Answer32 false and holds the payload without command or
            // checksum.
            packet = new SatelPacket((Proto.Commands)data[0], data.GetRange(1, data.Count - 3));

            return ParseResult.Ok;
        }

        internal List<string> GetDataAsStrings()
        {
            return Proto.GetDataAsStringsList(Data);
        }

        internal List<bool> GetDataAsCommandsBits()
        {
            return Proto.BytesToBitesList(Data);
        }
    }
}
