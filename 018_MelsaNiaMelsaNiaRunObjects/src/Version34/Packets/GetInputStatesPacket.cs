/*
 * Builds the single-byte input state request for the given controller address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class GetInputStatesPacket : Packet
    {
        internal GetInputStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x1C}; //28
        }
    }
}
