/*
 * Builds a fixed two-byte command with no parameters; it differs from RestartFullPacket only in
 * its second byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x21, 0x01 };
        }
    }
}
