/*
 * Builds a fixed two-byte command with no parameters for the device at address, differing from its
 * siblings only in the second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class CheckProgressMovingHexToFlashPacket : Packet
    {
        internal CheckProgressMovingHexToFlashPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0x03 };
        }
    }
}
