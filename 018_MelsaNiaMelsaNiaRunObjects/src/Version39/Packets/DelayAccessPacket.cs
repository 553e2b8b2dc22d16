/*
 * Builds command 0x1F 0x05, the first four event-id bytes and a one-byte delay; eventId needs at
 * least four bytes.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class DelayAccessPacket : Packet
    {
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x05, eventId[0], eventId[1], eventId[2], eventId[3], delay };
        }
    }
}
