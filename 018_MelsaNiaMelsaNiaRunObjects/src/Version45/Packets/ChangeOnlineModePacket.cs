using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 CD TYPE_EVENT
    /// TYPE_EVENT — тип события, 0х00 - выключить, 0х01 - включить.
    /// </summary>
    internal class ChangeOnlineModePacket : Packet
    {
        internal ChangeOnlineModePacket(byte address, bool enable)
        {
            this.Address = address;
            // Command 31, sub-command 1. The last byte is 0x01 to switch online mode on and 0x00
            // to switch it off.
            this.Command = new byte[3]
            {
                31,
                1,
                enable ? (byte)0x01 : (byte)0x00
            };
        }
    }
}
