/*
 * Builds the single-byte command 0x24; ClearStatusBytePacket uses the neighbouring code 0x25.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class ReadStatusBytePacket: Packet
    {
        internal ReadStatusBytePacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x24};
        }
    }
}
