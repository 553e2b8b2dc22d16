/*
 * Builds the seven-byte 0x1F/0x05 command from the first four event id bytes and the delay byte,
 * addressed to one device.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class DelayAccessPacket : Packet
    {
        internal DelayAccessPacket(byte address, 
                                    byte[] eventId,
                                    byte delay)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x05, eventId[0], eventId[1], eventId[2], eventId[3], delay };
        }
    }
}
