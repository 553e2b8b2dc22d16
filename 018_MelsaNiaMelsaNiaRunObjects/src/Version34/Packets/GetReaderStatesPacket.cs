/*
 * Builds the single-byte reader state request for the given controller address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class GetReaderStatesPacket : Packet
    {
        internal GetReaderStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x1E}; //30
        }
    }
}
