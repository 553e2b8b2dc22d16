/*
 * Builds the three-byte command 0x1F 0x01, whose last byte is 1 to enable online mode and 0 to
 * disable it.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x01, (byte)(enable ? 0x01 : 0x00) };
        }
    }
}
