/*
 * Builds command 0x1D 0x02 followed by the impulse time and the impulse count, one byte each.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x02, time, count};
        }
    }
}
