using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class PositiveAccessRequestResponsePacket : Packet
    {
        /// <summary>
        /// Number.Value throws InvalidOperationException when the reader has no number.
        /// userAuthenticatedNumber is sent only when _enable_pass_wait is set, otherwise 0x00.
        /// _output_time fills three positions. Every parameter is cast to byte and keeps only its
        /// low 8 bits, for example 300 becomes 44.
        /// </summary>
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader, byte userAuthenticatedNumber = 1)
        {
            Address = address;
            // Sent as the last byte of the packet.
            byte b10 = reader.Parameters.GetParamAsByte("_acc_in_event");
            //в этом пакете новый формат тайминга
            Command = new byte[] { 0x1F /*ACCESS*/, 0x02 /*Результат обработки запроса доступа*/, eventId[0], eventId[1], eventId[2], eventId[3], (byte)reader.Parameters.GetParamAsInt32("_output") /*Номер Output*/ , (byte)reader.Parameters.GetParamAsInt32("_output_time") /*Время удержания Output в активном состоянии. 0 - однократный выход*/,
                                            (byte)reader.Number.Value /*Номер считывателя*/, 0x02 /*Flag 1: Siren flags. Bits: 0 - siren disabled, 1 - siren on, 2 - siren off*/, (byte)reader.Parameters.GetParamAsInt32("_output_time") /*Режим выхода2: LOCK, ACCESS, WAIT_FOR_PIN. Количество секунд в сегменте B9. Число в В9 сбрасывается в 0 каждую секунду. 0 - закрыто */,
                                            0x01, /*Flag 2:  b3: 1 - allow access without card (door open sensor); b4: 1 - indicate ACCESS state every second; b5 - set siren */ reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)0x01 : (byte)0x00,
                                            /*Beep_onE_attempt, Beep_onF_attempt*/ reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)0x01 : (byte)0x00,
                                            //0x08 - whenever block this 4 digit code new answer comes with 'Ask_pin' and previous one is invalid
                                            0x01, /*Beep_onA_attempt - когда в касании пин-код, то при считывании карты срабатывает этот флаг */ reader.Parameters.GetParamAsBool("_enable_pass_wait") ? userAuthenticatedNumber : (byte)0x00, /*ask for pass. 'wait for pin' input state sets to an appropriate flag */
                                            (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass") /*'ask for pin' timeout(sec)*/, (byte)reader.Parameters.GetParamAsInt32("_access_without_pass") /*Pass wait extended time(sec) */, (byte)reader.Parameters.GetParamAsInt32("_output_time") /*PASS door opening time(sec)*/, b10 /*0x00 - div_2 (div by 2)*, 0x01 - prime (div by 1)*/};
        }
    }
}
