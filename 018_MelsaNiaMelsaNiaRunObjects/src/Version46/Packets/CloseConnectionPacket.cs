/*
 * Builds the one-byte command 0x31 for the device at address; it carries no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class CloseConnectionPacket : Packet
    {
        internal CloseConnectionPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x31 };
        }
    }
}
