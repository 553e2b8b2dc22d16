/*
 * Builds the two-byte command 47/1, with no further arguments, for the controller at the given
 * address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class ReloadAllScriptsPacket : Packet
    {
        internal ReloadAllScriptsPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 47 ,1};              
        }
    }
}
