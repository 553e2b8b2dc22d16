/*
 * Builds the two-byte command 0x2C followed by timeOfReconnection, addressed to the device at
 * address, with no other arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class DisconnectWithControllersPacket : Packet
    {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection)
        {
            this.Address = address;
            this.Command = new byte[] { 0x2C, timeOfReconnection };
        }
    }
}
