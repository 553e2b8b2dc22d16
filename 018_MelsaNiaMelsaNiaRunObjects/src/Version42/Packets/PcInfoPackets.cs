/*
 * Three two-byte queries share code 0x27 and differ only by subcommand: 0x01 for info, 0x02 for
 * time and 0x03 for uptime, each for one device address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class PcInfoPacket : Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x01 };
        }
    }

    class PcTimePacket : Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x02 };
        }
    }

    class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x03 };
        }
    }
}
