/*
 * Builds command 0x1D with subcommand 0; DecOffPacket and DecImpulsePacket use subcommands 1 and
 * 2.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            Address = address;
            Command = new byte[] {0x1D, 00};
        }
    }
}
