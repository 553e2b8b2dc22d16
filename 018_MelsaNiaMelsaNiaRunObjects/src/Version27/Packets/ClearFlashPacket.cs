/*
 * Builds a fixed two-byte command with no parameters, addressed to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class ClearFlashPacket : Packet
    {
        internal ClearFlashPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x01 };
        }
    }
}
