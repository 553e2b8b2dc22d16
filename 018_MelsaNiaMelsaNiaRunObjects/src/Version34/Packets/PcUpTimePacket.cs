/*
 * Stores the given address and command bytes 0x27, 0x03, differing from its siblings only in the
 * second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x27, 0x03};
        }
    }
}
