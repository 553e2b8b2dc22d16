/*
 * Builds the two-byte command 39/3, with no arguments, for the controller at the given address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 39, 3 };
        }
    }
}
