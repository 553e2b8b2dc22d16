/*
 * Builds a one-byte command, 0x24, addressed to a single device and carrying no other data.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class ReadStatusBytePacket : Packet
    {
        internal ReadStatusBytePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x24 };
        }
    }
}
