/*
 * Builds the two-byte command 29/0 for one controller address; DecOff uses subcode 1 instead.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {                         
            Address = address;
            Command = new byte[] { 29, 0 };
        }
    }
}
