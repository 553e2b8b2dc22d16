/*
 * Builds the single-byte 0x2B query for the given device address, with no parameters.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class GetEvriDorsStatesPacket : Packet
    {
        internal GetEvriDorsStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x2B };
        }
    }
}
