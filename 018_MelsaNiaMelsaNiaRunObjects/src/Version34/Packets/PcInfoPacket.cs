/*
 * Packet subclass that stores the given address and fixed command bytes 0x27, 0x01 when
 * constructed.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class PcInfoPacket : Packet
    {
        internal PcInfoPacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x27, 0x01};
        }
    }
}
