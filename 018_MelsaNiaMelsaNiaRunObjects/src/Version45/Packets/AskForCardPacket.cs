using MelsaNia.MelsaNiaRun.Objects.Version1_12;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 CD READER_NO OPEN_TIME T
    /// READER_NO — читатель с которого ожидается запрос;
    /// OPEN_TIME — время на которое будет взведен замок 0 - конфигурационное значение;
    /// T - таймаут в секундах, в течении которого будет возможен проход через устройство.
    /// </summary>
    internal class AskForCardPacket : Packet
    {
        internal AskForCardPacket(byte address, byte[] eventId, byte openTime, byte reader)
        {
            this.Address = address;
            // Command 31, sub-command 6 (card request), four event id bytes, open time, reader.
            // Only the first four eventId bytes are sent, and a shorter array throws.
            this.Command = new byte[8]
            {
                31,
                6,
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
