/*
 * Frames packets for the serial port. A frame holds a header, CRC, data length and command as
 * 2-byte fields, followed by the data, with the CRC covering everything from offset 4. Parse drops
 * any bytes before a recognised header and returns a packet only when the buffer holds exactly one
 * complete frame with a matching CRC.
 */
#region

using System.Collections.Generic;
using QuadeDor.Base.ComPort;
using QuadeDor.Base.Utils;

#endregion

namespace QuadeDor.keywatcher_run.Protocol
{
    internal class PacketConverter : IPacketConverter<Packet, Packet>
    {
        public List<byte> Build(Packet packet)
        {
            var result = new List<byte>(8 + packet.Data.Count);
            result.AddRange(Numbers.To2Bytes(packet.Header));
            // The zero placeholder keeps the offsets fixed; once the CRC is computed over length,
            // command and data, its high and low bytes overwrite slots 2 and 3.
            result.AddRange(Numbers.To2Bytes(0)); //CRC
            result.AddRange(Numbers.To2Bytes(packet.Data.Count));
            result.AddRange(Numbers.To2Bytes(packet.Command));
            result.AddRange(packet.Data);
            var crc = Crc.Calculate(result, 4, int.MaxValue);
            result[2] = Numbers.ToHByte(crc);
            result[3] = Numbers.ToLByte(crc);
            return result;
        }

        public Packet Parse(ref List<byte> data)
        {
            // Leading noise is trimmed from the caller's buffer through ref, but the parsed frame
            // itself is left in it.
            parseHeader(ref data);
            if (data.Count < 8) //min packet length = 8
            {
                return null;
            }
            var crc = Numbers.ToUShort(data[2], data[3]);
            var dataLenght = Numbers.ToUShort(data[4], data[5]);
            // The length field must equal exactly the bytes after the 8-byte prefix; missing bytes
            // and extra bytes both return null.
            var otherDataLen = data.Count - 8;
            //нет всех данных
            if (dataLenght != otherDataLen)
            {
                return null;
            }
            //crc не совпадает
            if (Crc.Calculate(data, 4, data.Count - 4) != crc)
            {
                return null;
            }
            var packet = new Packet(Numbers.ToUShort(data[0], data[1]), Numbers.ToUShort(data[6], data[7]));
            packet.Data.AddRange(data.GetRange(8, dataLenght));
            return packet;
        }

        private void parseHeader(ref List<byte> data)
        {
            var i = 0;
            // If no 0xA55A or 0x5AA5 is found, the last byte is kept so it can still start a
            // header later. For example, [01 02 A5 5A ...] loses two bytes.
            for (; i < data.Count - 1; i++)
            {
                var header = Numbers.ToUShort(data[i], data[i + 1]);
                if (header == 0xA55A || header == 0x5AA5)
                {
                    break;
                }
            }
            data.RemoveRange(0, i);
        }
    }
}
