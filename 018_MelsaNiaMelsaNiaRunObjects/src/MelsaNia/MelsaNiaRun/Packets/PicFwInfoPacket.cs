/*
 * Request packet for an address with the command bytes 0x20 0x02; Seq stays 0 until set.
 */
namespace MelsaNia.MelsaNiaRun.Packets
{
    internal class PicFwInfoPacket : Packet
    {
        internal PicFwInfoPacket(byte address)
        {
            this.Address = address;
            this.Command = new byte[] { 0x20, 0x02 };
        }
    }
}
