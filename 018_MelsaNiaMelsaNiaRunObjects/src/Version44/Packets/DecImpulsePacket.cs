/*
 * Builds command 29 with subcode 2 for one controller, carrying time and count as one byte each.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {            
            Address = address;
            Command = new byte[] { 29, 2, time,count };
        }
    }
}
