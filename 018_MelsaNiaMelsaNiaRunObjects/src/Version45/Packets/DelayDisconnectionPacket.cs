namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// 0х2e, 0х00-0xff
    /// 0x00-0xfе - время в секундах (0х00 - немедленный разрыв)
    /// 0xff - сброс предыдущей директивы
    /// </summary>
    internal class DelayDisconnectionPacket : Packet
    {
        internal DelayDisconnectionPacket(byte address, byte time)
        {           
            this.Address = address;
            // time 0 breaks the link at once, 1 to 254 delays it by that many seconds, and 255
            // cancels the previous delay.
            this.Command = new byte[2]
            {
                46,
                time
            };
        }
    }
}
