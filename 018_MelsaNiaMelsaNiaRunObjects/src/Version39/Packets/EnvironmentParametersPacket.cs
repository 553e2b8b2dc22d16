/*
 * Builds the one-byte request 0x28 for the controller at the given address, carrying no other
 * data.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class EnvironmentParametersPacket : Packet
    {
        internal EnvironmentParametersPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x28 };
        }
    }
}
