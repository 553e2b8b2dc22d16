namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 PASS READER N B1- B8
    /// READER - номер считывательного устройства;
    /// В1-В8 - данные в зависимости от типа используемого считывателя.
    /// </summary>
    internal class EmulatePassPacket : Packet
    {
        internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card)
        {            
            this.Address = address;
            // Card data always fills eight bytes after cardBits. Extra bytes in card are dropped,
            // and an array of fewer than eight throws IndexOutOfRangeException.
            this.Command = new byte[11]
            {
                34,
                readerAddress,
                cardBits,
                card[0],
                card[1],
                card[2],
                card[3],
                card[4],
                card[5],
                card[6],
                card[7]
            };
        }
    }
}
