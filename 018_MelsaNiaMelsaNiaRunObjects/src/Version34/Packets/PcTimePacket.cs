/*
 * Like the 0x27, 0x01 packet, it stores the given address but sets command bytes 0x27, 0x02.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class PcTimePacket : Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x27, 0x02};
        }
    }
}
