/*
 * Builds the parameterless two-byte command 0x27 0x01 for the given device address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class PcInfoPacket : MelsaNiaRun.Packets.Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x01 };
        }
    }
}
