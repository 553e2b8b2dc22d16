/*
 * Builds the eight-byte 0x1F/0x03 command from the first four event id bytes, the open time and
 * the reader byte; a shorter eventId throws IndexOutOfRangeException.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address,
                                byte[] eventId,
                                byte openTime,
                                byte reader)
        {
            Address = address;
            Command = new byte[] { 0x1F, 0x03, eventId[0], eventId[1], eventId[2], eventId[3], openTime, reader };            
        }
    }
}
