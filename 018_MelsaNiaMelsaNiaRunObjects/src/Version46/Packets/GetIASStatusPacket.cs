/*
 * Builds the two-byte command 0x29 followed by zone, addressed to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class GetIASStatusPacket : Packet
    {
        internal GetIASStatusPacket(byte address, byte zone)
        {
            this.Address = address;
            this.Command = new byte[] { 0x29, zone };
        }
    }
}
