/*
 * Builds a fixed two-byte query with no parameters; it shares its first byte with the other flash
 * and firmware packets.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class CheckFlashOperationStatusPacket : Packet
    {
        internal CheckFlashOperationStatusPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x22, 0xFF };
        }
    }
}
