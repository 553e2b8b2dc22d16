/*
 * Builds the single-byte request 0x2B for the given controller address; it takes no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class GetEvriDorsStatesPacket:Packet
    {
        internal GetEvriDorsStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x2B};
        }
    }
}
