/*
 * Builds a one-byte, argument-free request for the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class GetEvriDorsStatesPacket : Packet
    {
        internal GetEvriDorsStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x2b };
        }
    }
}
