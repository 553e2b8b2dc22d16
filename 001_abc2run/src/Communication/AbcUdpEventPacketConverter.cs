/*
 * Scans received bytes for event packets with command 0x03 or 0x05 and returns the first complete
 * one, along with how many bytes to drop. Each packet starts with a two-byte id and a command
 * byte. The id of the last parsed packet is kept and echoed by Send.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace abc_2_run.Communication
{
    internal class AbcUdpEventPacketConverter : IPacketConverter<AbcPacket, AbcPacket>
    {
        public void Connect()
        {
            _id = 0;
        }

        public void Disconnect()
        {
        }

        public List<byte> Send(AbcPacket request)
        {
            var rawData = new List<byte>()
                {
                    (byte)((_id >> 8) & 0xff),
                    (byte)(_id & 0xff),
                    request.Command
                };
            rawData.AddRange(request.Data);
            return rawData;
        }

        public AbcPacket Receive(List<byte> data, out int delete)
        {
            var headerLenght = 3;
            // Moves forward one byte at a time; bytes skipped before a recognised command are
            // dropped together with the packet.
            for (var i = 0; i <= data.Count - headerLenght; i++)
            {
                var id = (ushort)((data[i] << 8) | data[i + 1]);

                int dataLenght;
                switch (data[i + 2])
                {
                    case 0x03:
                        // Reads data[i+5]; when fewer than 6 bytes remain from i, it waits for more
                        // data.
                        if (i + 5 >= data.Count)
                        {
                            delete = i;
                            return null;
                        }
                        // Bit 7 of the third data byte selects the long form: for example 0x81
                        // gives 14 data bytes and 0x01 gives 11.
                        dataLenght = (data[i + 5] & 0x80) == 0x80 ? 14 : 11;
                        break;
                    case 0x05:
                        dataLenght = 5;
                        break;
                    default:
                        continue;
                }

                // If the packet is incomplete, its bytes from i onward are kept and only the bytes
                // before it are dropped.
                if (i + headerLenght + dataLenght > data.Count)
                {
                    delete = i;
                    return null;
                }

                _id = id;
                var result = new AbcPacket() { Command = data[i + 2] };
                result.Data.AddRange(data.GetRange(i + headerLenght, dataLenght));
                delete = i + headerLenght + dataLenght;
                return result;
            }

            // If no packet start is found, the last three bytes (or all of them if there are
            // fewer) are kept; for example, with 10 bytes, 7 are dropped.
            delete = Math.Max(0, data.Count - headerLenght);
            return null;
        }

        private ushort _id;
    }
}
