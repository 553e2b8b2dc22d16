/*
 * Builds command 0x25 followed by the two SEQ bytes for the device at address.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class ClearStatusBytePacket : Packet
    {
        internal ClearStatusBytePacket(byte address, byte[] SEQ)
        {
            // A SEQ of any length other than two is rejected before Address or Command is set.
            if (SEQ.Length != 2)
            {
                throw new ArgumentException("SEQ");
            }
            this.Address = address;
            this.Command = new byte[] { 0x25, SEQ[0], SEQ[1] };
        }
    }
}
