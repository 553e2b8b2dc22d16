/*
 * Builds a fixed two-byte command with no parameters; it differs from RestartKdAppPacket only in
 * its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x21, 0x02 };
        }
    }
}
