/*
 * Builds command 0x2E followed by a one-byte time value for the controller at the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class DelayDisconnectionPacket : Packet
    {
        internal DelayDisconnectionPacket(byte address, byte time)
        {
            Address = address;
            Command = new byte[] { 0x2E, time };
        }
    }
}
