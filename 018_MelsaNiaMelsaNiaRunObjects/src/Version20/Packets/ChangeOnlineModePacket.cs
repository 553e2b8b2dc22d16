/*
 * Tells the device at an address to switch online mode on or off, using a third byte of 1 or 0.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            this.Address = address;
            this.Command = new byte[] { 0x1F, 0x01, (byte)(enable?1:0) };
        }
    }
}
