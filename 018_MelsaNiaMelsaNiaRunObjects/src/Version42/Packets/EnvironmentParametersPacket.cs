/*
 * Builds the single-byte 0x28 command for the given device address, with no parameters.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class EnvironmentParametersPacket : Packet
    {
        internal EnvironmentParametersPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x28 };
        }
    }
}
