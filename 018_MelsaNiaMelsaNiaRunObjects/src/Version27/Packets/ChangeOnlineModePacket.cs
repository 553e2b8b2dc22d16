/*
 * Builds a three-byte command for the device at address whose last byte is 1 when enable is true
 * and 0 otherwise.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x01, (byte)(enable ? 0x01 : 0x00) };
        }
    }
}
