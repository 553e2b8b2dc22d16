/*
 * Builds a four-byte command that carries time and count as single bytes after the two command
 * bytes, so each ranges from 0 to 255.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x02, time, count };
        }
    }
}
