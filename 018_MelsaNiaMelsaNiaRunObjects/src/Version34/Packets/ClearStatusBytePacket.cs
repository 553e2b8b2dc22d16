/*
 * Builds command 0x25 followed by the two sequence bytes, in the order they are given.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class ClearStatusBytePacket:Packet
    {
        //Обнуляет регистр состояния, при условии, что SEQ совпали, 
        //иначе отправляет в ответ регистр как обычно. 
        //SEQ - значение байта последовательности.
        internal ClearStatusBytePacket(byte address, byte[] SEQ)
        {
            // Any length other than exactly two throws ArgumentException before Address or Command
            // is set.
            if (SEQ.Length != 2)
                throw new ArgumentException("SEQ");

            Address = address;
            Command = new byte[]
            {
                0x25,
                SEQ[0],
                SEQ[1]
            };
        }
    }
}
