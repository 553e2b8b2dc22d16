/*
 * Builds the single-byte command 43, with no arguments, for the controller at the given address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class GetEvriDorsStatesPacket : Packet
    {
        internal GetEvriDorsStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 43 };              
        }
    }
}
