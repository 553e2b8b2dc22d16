/*
 * Builds the one-byte command 40, with no arguments, for the controller at the given address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class EnvironmentParametersPacket : Packet
    {
        internal EnvironmentParametersPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 40 };               
        }
    }
}
