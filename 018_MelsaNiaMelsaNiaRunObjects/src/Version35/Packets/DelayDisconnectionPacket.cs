/*
 * Builds a two-byte command whose second byte is the caller's time value, unscaled.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class DelayDisconnectionPacket : Packet
    {
        internal DelayDisconnectionPacket(byte address, byte time)
        {
            Address = address;
            Command = new byte[] { 0x2E, time };
        }
    }
}
