/*
 * Builds command 0x2C with a one-byte reconnection time; disconnectWithEvriDors sends the
 * Version34 packet of the same name.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class DisconnectWithControllersPacket : Packet
    {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
        {
            Address = address;
            Command = new byte[] { 0x2C, timeOfReconnection };
        }
    }
}
