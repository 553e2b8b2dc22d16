/*
 * Builds command 0x1d 0x00 for the device at address; DecOffPacket differs only in the last byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1d, 0x00 };
        }
    }
}
