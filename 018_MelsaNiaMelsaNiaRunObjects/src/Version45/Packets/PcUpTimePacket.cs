/*
 * Builds the parameterless two-byte command 0x27 0x03 for the given device address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class PcUpTimePacket : MelsaNiaRun.Packets.Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x03 };
        }
    }
}
