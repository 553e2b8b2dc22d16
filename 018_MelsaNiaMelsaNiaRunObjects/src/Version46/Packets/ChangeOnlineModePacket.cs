/*
 * Builds command 0x1F 0x01 for the device at address, ending with 1 when enable is true and 0
 * otherwise.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x01, (byte)(enable ? 1 : 0) };
        }
    }
}
