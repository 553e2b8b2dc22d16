/*
 * Builds the impulse form of the 0x1D command group, copying time and count through as raw bytes.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {
            Address = address;
            Command = new byte[] { 0x1D, 0x02, time, count };
        }
    }
}
