/*
 * Builds the two-byte command 29/1 with no arguments; DecOn sends the same command with subcode 0.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {             
            Address = address;
            Command = new byte[] { 29, 1 };
        }
    }
}
