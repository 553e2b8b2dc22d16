/*
 * Builds the two-byte command 0x1d 0x01 for the device at address, with no further arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1d, 0x01 };
        }
    }
}
