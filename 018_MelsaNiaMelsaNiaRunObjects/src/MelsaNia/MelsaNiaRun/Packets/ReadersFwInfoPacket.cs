/*
 * Request packet for an address with the command bytes 0x20 0x01; Seq stays 0 until set.
 */
namespace MelsaNia.MelsaNiaRun.Packets
{
    internal class ReadersFwInfoPacket : Packet
    {
        internal ReadersFwInfoPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x20, 0x01 };
        }
    }
}
