/*
 * Builds the two-byte command 0x27 0x02 for a controller address, with no payload.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class PcTimePacket : Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[]
            {
                0x27,
                0x02
            };
        }
    }
}
