/*
 * Builds the two-byte command 44 for one controller, with timeOfReconnection as its only argument
 * byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class DisconnectWithControllersPacket : Packet
    {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
        {
            Address = address;
            Command = new byte[] { 44, timeOfReconnection };               
        }
    }
}
