/*
 * Builds command 0x1d 0x02 followed by time and count, sharing the 0x1d prefix with DecOnPacket
 * and DecOffPacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1d, 0x02, time, count };
        }
    }
}
