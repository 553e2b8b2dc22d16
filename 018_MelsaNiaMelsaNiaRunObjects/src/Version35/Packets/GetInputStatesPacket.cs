/*
 * Builds a one-byte, argument-free request sent to the device at address.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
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
