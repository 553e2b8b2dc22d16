/*
 * Builds the 0x25 command followed by exactly two sequence bytes; any other SEQ length throws
 * ArgumentException before Address is set.
 */
using MelsaNia.MelsaNiaRun.Packets;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class ClearStatusBytePacket : Packet
    {
        internal ClearStatusBytePacket(byte address, byte[] SEQ)
        {
            if (SEQ.Length != 2)
                throw new ArgumentException("SEQ");

            Address = address;
            Command = new byte[] { 0x25, SEQ[0], SEQ[1] };
        }
    }
}
