/*
 * Builds the one-byte command 0x28 for the device at address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class EnvironmentParametersPacket : Packet
    {
        internal EnvironmentParametersPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x28 };
        }
    }
}
