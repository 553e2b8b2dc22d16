/*
 * Builds the single-byte 0x1C request for input states at one device address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class GetInputStatesPacket : Packet
    {
        internal GetInputStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x1C };
        }
    }
}
