/*
 * Builds the fixed two-byte command 0x1D 0x01; only the controller address varies between
 * instances.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x01 };
        }
    }
}
