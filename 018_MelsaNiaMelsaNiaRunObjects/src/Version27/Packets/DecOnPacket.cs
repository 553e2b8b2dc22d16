/*
 * Builds a fixed two-byte command; it differs from DecOffPacket only in its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x00 };
        }
    }
}
