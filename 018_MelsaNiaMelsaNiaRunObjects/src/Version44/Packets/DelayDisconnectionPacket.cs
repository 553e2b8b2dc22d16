/*
 * Builds the two-byte command 46 for one controller; its second byte is the time value.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class DelayDisconnectionPacket : Packet
    {
        internal DelayDisconnectionPacket(byte address, byte time)
        {
            Address = address;
            Command = new byte[] { 46, time };
        }
    }
}
