/*
 * Builds a three-byte command whose last byte is 1 when enable is true and 0 otherwise.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x01, (byte)(enable ? 1 : 0) };
        }
    }
}
