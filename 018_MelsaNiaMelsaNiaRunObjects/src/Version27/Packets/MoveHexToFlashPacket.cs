/*
 * Builds a fixed two-byte command with no parameters, addressed to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class MoveHexToFlashPacket : Packet
    {
        internal MoveHexToFlashPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x02 };
        }
    }
}
