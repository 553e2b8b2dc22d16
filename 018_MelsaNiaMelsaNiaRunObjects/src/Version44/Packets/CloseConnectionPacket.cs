/*
 * Builds the single-byte command 49, with no parameters, for the controller at the given address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class CloseConnectionPacket : Packet
    {
        internal CloseConnectionPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 49 };              
        }
    }
}
