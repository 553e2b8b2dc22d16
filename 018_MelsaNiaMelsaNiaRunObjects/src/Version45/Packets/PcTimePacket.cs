/*
 * Builds the parameterless two-byte command 0x27 0x02 for the given device address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class PcTimePacket : MelsaNiaRun.Packets.Packet
    {
        internal PcTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x02 };
        }
    }
}
