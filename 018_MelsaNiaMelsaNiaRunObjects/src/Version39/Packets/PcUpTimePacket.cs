/*
 * Builds the fixed two-byte command 0x27 0x03 for the controller at the given address.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    internal class PcUpTimePacket : Packet
    {
        internal PcUpTimePacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x27, 0x03 };
        }
    }
}
