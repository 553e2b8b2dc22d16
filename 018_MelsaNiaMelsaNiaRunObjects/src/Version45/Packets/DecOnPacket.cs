namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 CD DEC_ADDR CMD
    /// DEC_ADDR — адрес исполнительного устройства (0х00 — 0xFF);
    /// CMD — номер команды (определяется конкретным типом исполнительного устройства) (0х00 - включить реле)
    /// </summary>
    internal class DecOnPacket : Packet
    {
        internal DecOnPacket(byte address)
        {
            this.Address = address;
            // Command 29 with action 0x00 switches the relay on. DecOff and DecImpulse use the
            // same 29 prefix.
            this.Command = new byte[2]
            {
                29,
                0x00                
            };
        }
    }
}
