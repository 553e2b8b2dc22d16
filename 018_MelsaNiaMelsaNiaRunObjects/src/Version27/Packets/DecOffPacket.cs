/*
 * Builds a fixed two-byte command; it differs from DecOnPacket only in its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x01 };
        }
    }
}
