/*
 * Builds the positive answer to an access request, command 2 of script 31. Most of its bytes are
 * filled from the reader's parameters: output bit, opening time, display time, beep flag and the
 * password wait settings. The final byte is the _acc_in_event value.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
{
    class PositiveAccessRequestResponsePacket : Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader
          , byte userAuthenticatedNumber = 1
            )
        {
            Address = address;
            // The last command byte is read here from _acc_in_event as a byte, separately from
            // reader.Number, which fills the reader slot.
            var readerNumber = reader.Parameters.GetParamAsByte("_acc_in_event");

            // Each Int32 parameter is cast to byte, so only its low eight bits go out; an
            // _output_time of 300 is sent as 44. _output_time is sent three times: as the opening
            // time, as how long the reader shows access, and as the lock time with a password. The
            // authentication byte is userAuthenticatedNumber, 1 by default, only when
            // _enable_pass_wait is true, and 0 otherwise. A null reader.Number makes its cast
            // throw InvalidOperationException.
            Command = new[]
            {
                //Номер скрипта - предоставить доступ
                (byte) 0x1f,
                //Номер команды в скрипте - положительный ответ
                (byte) 0x02,
                //id события
                eventId[0],
                eventId[1],
                eventId[2],
                eventId[3],
                //В какой бит выдавать time
                (byte)reader.Parameters.GetParamAsInt32("_output"),
                //Время открытия двери
                (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                //номер считывателя ОТВ
                (byte) reader.Number, //End of CaseOpenPacket
                //Отображать "Доступ есть"
                (byte)2, // in CaseOpenPacket
                //В течение какого времени считыватель "показывает" доступ есть. 0-не ограничивается
                (byte)reader.Parameters.GetParamAsInt32("_output_time"),
                //Длительность звукового сигнала разрешения доступа
                (byte)1,
                //Выдвавть ли звуковой сигнал разрешения доступа 
                (byte) (reader.Parameters.GetParamAsBool("_beepOnAccessGranted")?1:0),
                (byte) 0,
                //У считывателей тип режима управления ромбиком * - почему на автоматический хоть для кодового указано 0
                (byte) 1,
                //Требуется аутентификации пользователя - ВАЖНО 1
                (byte) (reader.Parameters.GetParamAsBool("_enable_pass_wait")?userAuthenticatedNumber:00),
                //В течение какого времени ждать пароль
                (byte) reader.Parameters.GetParamAsInt32("_wait_for_pass"),
                //Проход без пароля *
                (byte) reader.Parameters.GetParamAsInt32("_access_without_pass"),
                //*Проход с паролем время выдачи бита выдачи замка
                (byte) reader.Parameters.GetParamAsInt32("_output_time"),
                //* Max PBIT ALARM TIME Время контроля БИТ Подачи
                readerNumber
            };
        }
    }
}
