/*
 * Builds command 31/5: the first four eventId bytes, then a single delay byte. eventId needs four
 * elements.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class DelayAccessPacket : Packet
    {
        internal DelayAccessPacket(byte address, byte[] eventId, byte delay)
        {    
            Address = address;
            Command = new byte[] { 31, 5, eventId[0], eventId[1],eventId[2], eventId[3], delay };
        }
    }
}
