/*
 * Builds the one-byte command 0x2B for the device at address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class GetEvriDorsStatesPacket : Packet
    {
        internal GetEvriDorsStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x2B };
        }
    }
}
