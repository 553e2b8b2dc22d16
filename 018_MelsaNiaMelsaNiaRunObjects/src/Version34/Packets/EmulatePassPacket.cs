/*
 * Builds script 34, which makes the controller act as if a key was presented at the given reader.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    /// <summary>
    /// Эмулирует прокладывание карты через переданный АСЦО reader
    /// </summary>
    class EmulatePassPacket : Packet
    {
        internal EmulatePassPacket(byte address, byte readerAddress, byte cardBits, byte[] card)
        {
            Address = address;
            // Eight key bytes are always sent whatever cardBits says. A card array shorter than
            // eight bytes throws IndexOutOfRangeException, and any bytes beyond the eighth are
            // ignored.
            Command = new byte[]
            {
                //Номер скрипта 34 - эмулировать карту
                0x22,
                //Адрес считывателя которого эмулируем
                readerAddress,
                //Количество бит ключа. По умолчанию 26
                cardBits,
                //Байты ключа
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
