/*
 * Builds the 33-byte command 31 reply that grants access. It combines reader parameters, the
 * user's access mode and an optional reaction message into relay, indication, pass-wait and
 * logging bytes. The subcode is 7 for ServerThenScript or OperatorThenScript online modes and 2
 * otherwise. A positive user access mode switches the relay to the second output and scales its
 * time by the reader's multiply factor.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    // Выполнение реации при предоставлении доступа
    internal class PositiveAccessRequestResponsePacket : Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, Msg react, User user, int additionalData = 0)
        {               
            Address = address;

            // A null user or an unparsable value leaves both at 0. That keeps the ordinary output
            // and a factor of 10.
            int userMode = 0;
            int userId = 0;

            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out userMode);
                int.TryParse(user.Id, out userId);
            }

            byte[] accessMode = ByteUtils.ConvertInt32ToByteArray(userMode);
            byte[] userIdAr = ByteUtils.ConvertInt32ToByteArray(userId);
            byte[] addData = ByteUtils.ConvertInt32ToByteArray(additionalData);
            // The _acc_in_event byte is widened to int so that two of its converted bytes can fill
            // the two-byte event field.
            byte[] accAsC00 = ByteUtils.ConvertInt32ToByteArray(reader.Parameters.GetParamAsByte("_acc_in_event"));

            byte doubleUserAuthenticationCount = 1;
            byte relayNumber;
            if (userMode > 0)
                relayNumber = (byte)reader.GetOutput2Number(); // если это расширенный доступ, то мы должны использовать 2-й выхода, для обычного - выход 1
            else
                relayNumber = reader.Parameters.GetParamAsByte("_output");

            // The time is scaled by multFactor / 10, so a factor of 10 leaves _output_time
            // unchanged. For example, _output_time 5 with factor 20 gives 10, and the byte cast
            // cuts off any fraction.
            int multFactor = userMode > 0 ? reader.GetMultiplyFactor() : 10;
            byte relayTime = (byte)(reader.Parameters.GetParamAsDouble("_output_time") * multFactor / 10.0);
            // _ledOffIfRelayOpen gives color 0, otherwise 2. The beeper gives one pulse of time 1
            // only when _beepOnAccessGranted is set.
            byte ledColor = reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen") ? (byte)0 : (byte)2;
            // The LED time copies relayTime before the reaction is applied. An output_time
            // override therefore changes the relay bytes but not the LED time, unless led_time is
            // also given.
            byte ledTime = relayTime;
            byte ledMultiplication = 1;
            byte beeperTime = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte) 1 : (byte) 0;
            byte beeperMultiplication = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte) 1 : (byte) 0;
            // The pass-wait flag and its two log events start from reader parameters; the reaction
            // below can override each of them.
            bool waitingForPassConfirm = reader.Parameters.GetParamAsBool("_enable_pass_wait");
            byte waitingForPassLogEvent = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");
            byte noPassLogEvent = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");

            // apply user reaction
            if (react != null)
            {
                // Only a count above 1 replaces the default of 1; a 0 or 1 from the reaction keeps
                // 1.
                byte passCount = react.GetParamAsByte("double_user_authentication_number");
                if (passCount > 1)
                    doubleUserAuthenticationCount = passCount;

                // Every remaining key replaces its value only when the key is present and
                // non-empty.
                if(!string.IsNullOrEmpty(react.GetParam("output")))
                    relayNumber = react.GetParamAsByte("output");

                if (!string.IsNullOrEmpty(react.GetParam("output_time")))
                    relayTime = react.GetParamAsByte("output_time");

                if (!string.IsNullOrEmpty(react.GetParam("led_color")))
                    ledColor = react.GetParamAsByte("led_color");
                
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                    ledTime = react.GetParamAsByte("led_time");
                
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    ledMultiplication = react.GetParamAsByte("led_multiplication");
                
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                    beeperTime = react.GetParamAsByte("beeper_time");
                
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    beeperMultiplication = react.GetParamAsByte("beeper_multiplication");

                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_enable")))
                    waitingForPassConfirm = react.GetParamAsBool("wait_for_pass_enable");

                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_log")))
                    waitingForPassLogEvent = react.GetParamAsByte("wait_for_pass_log");

                if (!string.IsNullOrEmpty(react.GetParam("no_entry_log")))
                    noPassLogEvent = react.GetParamAsByte("no_entry_log");
            }

            // With pass waiting off this byte is 0; with it on, the byte carries the
            // authentication count, which is at least 1.
            byte waitingForPassRequest = waitingForPassConfirm ? doubleUserAuthenticationCount : (byte)0;
            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte commandCode = onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript ? (byte)7 : (byte)2;
            

            // eventId needs four bytes and reader.Number must have a value. relayTime is written
            // twice, as the relay time and as the reaction duration. Multi-byte fields are written
            // from the highest array index down.
            Command = new byte[] { 31, commandCode, eventId[0],eventId[1],eventId[2],eventId[3],
                                   relayNumber,           // 0-й байт = состояние реле (время срабатывания), 1-й байт = задержка открытия в 100мс, от 0 до 255
                                   relayTime,
                                   (byte)reader.Number, // номер считывателя, который инициирует отработку реакции
                                   ledColor, ledTime,  ledMultiplication,
                                   beeperTime, beeperMultiplication, // продолжительность и частота работы динамика, в формате ledTime/ledMultiplication
                                   1, // пользовательская реакция включена
                                   waitingForPassRequest, // для считывателя с клавитурой. признак запроса расширенного доступа, 1 - включен и количество, если 0 то выключен
                                   waitingForPassLogEvent, // событие которое нужно формировать если успешно набран ПИН, или 0ff для отключения
                                   noPassLogEvent, // событие, если пин не набран и истечемт таймаут, или 0 для отключения
                                   relayTime, // время выполнения пользовательской реакции
                                   accAsC00[1],accAsC00[0],  // событие, которое нужно сформировать при отработке события Доступ предоставлен
                                   addData[3], // доп информация
                                   addData[2],
                                   addData[1],
                                   addData[0],
                                   accessMode[3], // тип доступ
                                   accessMode[2],
                                   accessMode[1],
                                   accessMode[0],
                                   userIdAr[3], //  идентификатор пользователя 
                                   userIdAr[2],
                                   userIdAr[1],
                                   userIdAr[0]        
                };
        }
    }    
}
