/*
 * Builds command 0x21 with subcommand 1, the sibling of RestartFullPacket's subcommand 2.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x01 };
        }
    }
}
