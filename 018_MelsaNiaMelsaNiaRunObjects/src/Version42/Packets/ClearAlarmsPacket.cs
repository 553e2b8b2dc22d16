/*
 * Builds the two-byte 0x26 command: the code followed by the given reader address byte.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class ClearAlarmsPacket : Packet
    {
        internal ClearAlarmsPacket(byte address, 
                                    byte readerAddress)
        {
            Address = address;
            Command = new byte[] { 0x26, readerAddress };
        }
    }
}
