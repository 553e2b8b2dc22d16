/*
 * Frames each command as a two-byte big-endian sequence id, a command byte and the data bytes, and
 * accepts only a reply that carries the id of the last request sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace abc_2_run.Communication
{
    internal class AbcUdpCommandPacketConverter : IPacketConverter<AbcPacket, AbcPacket>
    {
        public void Connect()
        {
            // Starting at 65535 makes the first Send wrap the ushort around to id 0.
            _id = 65535;
        }

        public void Disconnect()
        {
        }

        public List<byte> Send(AbcPacket request)
        {
            _id++;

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
            // A buffer shorter than the header, or one with a stale id, is discarded whole.
            if (data.Count < 3)
            {
                delete = data.Count;
                return null;
            }

            var id = (ushort)((data[0] << 8) | data[1]);
            if (id != _id)
            {
                delete = data.Count;
                return null;
            }

            var result = new AbcPacket() { Command = data[2] };
            result.Data.AddRange(data.GetRange(3, data.Count - 3));
            // The entire buffer is consumed, including on success.
            delete = data.Count;
            return result;
        }

        private ushort _id;
    }
}
