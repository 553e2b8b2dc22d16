/*
 * Builds the fixed two-byte command 0x27 0x02, sharing its first byte with PcInfoPacket and
 * PcUpTimePacket.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class PcTimePacket : Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x02 };
        }
    }
}
