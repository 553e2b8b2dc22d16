/*
 * Builds the one-byte command 0x1C for the device at address, with no arguments.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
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
