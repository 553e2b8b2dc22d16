/*
 * Builds the three-byte command 31/1 for one controller address; the last byte is 1 to enable and
 * 0 to disable.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            Address = address;
            Command = new byte[] { 31, 1, (byte)(enable ? 1 : 0) };
        }
    }
}
