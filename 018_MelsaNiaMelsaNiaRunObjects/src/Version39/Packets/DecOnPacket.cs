/*
 * Builds the fixed command 0x1D 0x00, the counterpart of the 0x1D 0x01 sent by DecOffPacket.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1D, 0x00 };
        }
    }
}
