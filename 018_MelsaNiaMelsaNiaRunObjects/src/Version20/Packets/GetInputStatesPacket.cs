/*
 * Single-byte query for the input states of the device at an address, with no further payload.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class GetInputStatesPacket : Packet
    {       
        internal GetInputStatesPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1C };
        }
    }
}
