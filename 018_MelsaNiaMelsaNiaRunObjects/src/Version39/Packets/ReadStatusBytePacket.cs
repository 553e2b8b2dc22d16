/*
 * Builds a packet for the given device address whose command is the single byte 0x24.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    class ReadStatusBytePacket : Packet
    {
        internal ReadStatusBytePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x24 };
        }
    }
}
