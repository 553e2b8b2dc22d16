/*
 * Builds a one-byte command carrying only its opcode for the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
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
