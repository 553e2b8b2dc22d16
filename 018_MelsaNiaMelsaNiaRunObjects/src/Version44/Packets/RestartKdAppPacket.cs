/*
 * Builds two restart commands for one controller address with no other arguments: command 33 with
 * subcode 1 in RestartKdAppPacket, and with subcode 2 in RestartFullPacket.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class RestartKdAppPacket : Packet
    {        
        internal RestartKdAppPacket(byte address)
        {            
            Address = address;
            Command = new byte[] { 33, 1 };
        }
    }

    class RestartFullPacket : Packet
    {       
        internal RestartFullPacket(byte address)
        {           
            Address = address;
            Command = new byte[] { 33, 2 };
        }
    }
}
