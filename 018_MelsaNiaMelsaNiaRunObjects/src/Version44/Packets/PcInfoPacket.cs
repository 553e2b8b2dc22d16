/*
 * Builds the two-byte command 39/1 with no arguments, the first of three command 39 queries.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class PcInfoPacket : Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 39,1 };
        }
    }
}
