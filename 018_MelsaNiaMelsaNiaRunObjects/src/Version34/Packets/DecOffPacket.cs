/*
 * Builds the two-byte command 0x1D with subcommand 1, the off form beside DecOnPacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class DecOffPacket : Packet
    {
        internal DecOffPacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x1D, 01};
        }
    }
}
