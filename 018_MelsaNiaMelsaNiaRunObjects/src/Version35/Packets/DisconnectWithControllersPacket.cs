/*
 * Builds a two-byte command whose argument byte is the reconnection time, passed through unchanged
 * for the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class DisconnectWithControllersPacket : Packet
    {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
        {
            Address = address;
            Command = new byte[] { 0x2C, timeOfReconnection };
        }
    }
}
