namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 CD READER_NO OPEN_TIME T
    /// В1 - читатель с которого ожидатеся запрос,
    /// B2 - время на которое будет взведен замок 0 - конфигурационное значение,
    /// B3 - таймаут в секундах, в течении которого будет возможен проход через устройство.
    /// </summary>
    internal class AskForPinPacket : Packet
    {
        internal AskForPinPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            this.Address = address;
            // Same layout as the card request, except that the second byte is 3 instead of 6.
            // eventId must hold at least four bytes.
            this.Command = new byte[8]
            {
                31,
                3,
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                openTime,
                reader
            };
        }
    }
}
