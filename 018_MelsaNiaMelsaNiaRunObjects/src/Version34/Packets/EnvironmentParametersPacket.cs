/*
 * Builds the single-byte request 0x28 for the controller at the given address; it takes no
 * arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class EnvironmentParametersPacket : Packet
    {
        internal EnvironmentParametersPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x28};
        }
    }
}
