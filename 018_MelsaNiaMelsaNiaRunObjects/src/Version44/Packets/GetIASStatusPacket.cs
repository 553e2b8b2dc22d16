/*
 * Builds the two-byte command 41 for one controller; its only argument is the zone number.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class GetIASStatusPacket : Packet
    {        
        internal GetIASStatusPacket(byte address, byte zone)
        {            
            Address = address;
            Command = new byte[] { 41, zone };
        }
    }
}
