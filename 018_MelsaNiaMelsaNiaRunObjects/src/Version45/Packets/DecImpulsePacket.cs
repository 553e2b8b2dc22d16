using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// (0x02 - выдать импульс на время time с, с количеством повторений count)
    /// </summary>
    internal class DecImpulsePacket : Packet
    {
        internal DecImpulsePacket(byte address, byte time, byte count)
        {
            this.Address = address;
            // Action 0x02 gives a pulse of time seconds, repeated count times. Each value is one
            // byte, 0 to 255.
            this.Command = new byte[4]
            {
                29,
                0x02,
                time,
                count
            };
        }
    }
}
