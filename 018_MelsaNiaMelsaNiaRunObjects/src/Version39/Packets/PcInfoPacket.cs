/*
 * Builds the fixed two-byte command 0x27 0x01; PcTimePacket and PcUpTimePacket use 0x02 and 0x03.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class PcInfoPacket : Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x01 };
        }
    }
}
