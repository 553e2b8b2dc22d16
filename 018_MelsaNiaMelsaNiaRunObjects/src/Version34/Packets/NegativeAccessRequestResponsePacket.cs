/*
 * Builds the negative answer to an access request, which is command 2 of script 31. It holds the
 * event id, the reader's Number, a fixed block of bytes, the 0xC0 marker and finally the four
 * bytes the caller supplies.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address,
            byte[] eventId, BaseReader reader, byte b23,
            byte b24,
            byte b25,
            byte b26)
        {
            Address = address;
            var readerNumber = reader.Parameters.GetParamAsByte("_acc_in_event");

            // With a four-byte event id the command is 24 bytes long. b23 to b26 sit at indexes 20
            // to 23, and reader.Number sits at index 8.
            Command = new byte[]
            {
                //Номер скрипта - предоставить доступ
                0x1f,
                //Номер команды в скрипте - отрицательный ответ на запрос доступа
                0x02,
                //id события 
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                //в какой бит пишем нужное значение
                0,
                //?
                0,
                //номер считывателя ОТВ
                (byte) reader.Number,
                1,
                1,
                3,
                1,
                3,
                0,
                0,
                0,
                0,
                0,
                //autoRes
                0xC0,
                b23,
                b24,
                b25,
                b26
            };
        }
    }
}
