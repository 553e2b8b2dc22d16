/*
 * Builds the two-byte command 39/2 for one controller; PcInfo and PcUpTime use subcodes 1 and 3.
 */
using MelsaNia.MelsaNiaRun.Packets;
namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class PcTimePacket :Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 39, 2 };
        }
    }
}
