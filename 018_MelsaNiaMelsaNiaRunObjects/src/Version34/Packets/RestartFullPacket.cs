/*
 * Builds command 0x21 with subcommand 2; RestartKdAppPacket sends the same command with subcommand
 * 1.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x02 };
        }
    }
}
