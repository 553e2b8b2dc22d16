/*
 * Builds the 33-byte command 31 reply that refuses an access request or answers one for a special
 * state. It merges reader parameters, repeat-request pacing and an optional reaction message into
 * the indication bytes. Its byte positions match the positive access response. The subcode is 7
 * when the reader's online mode is ServerThenScript or OperatorThenScript, and 2 otherwise. The
 * reader's alarm and door-cracked states decide whether any LED or beeper output is sent at all.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    // Выполнение реакции при предоставлении запроса на доступ не по  идентификатору, а под разные особые состояния
    internal class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, bool DoorWasCracked, Msg react, bool requestRepeated, User user, uint additionalData = 0, int eventToLog = 192)
        {               
            Address = address;

            // Both values stay 0 for a null user or when TryParse fails, so the access-mode and
            // user-id fields are then sent as zero bytes.
            int userMode = 0;
            int userId = 0;

            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out userMode);
                int.TryParse(user.Id, out userId);
            }

            byte[] accessMode = ByteUtils.ConvertInt32ToByteArray(userMode);
            byte[] userIdAr = ByteUtils.ConvertInt32ToByteArray(userId);
            byte[] addData = ByteUtils.ConvertUint32ToByteArray(additionalData);
            byte[] eventToLogAr = ByteUtils.ConvertInt32ToByteArray(eventToLog);
            
            // Indication is suppressed while the reader reports ALARM. It is also suppressed when
            // DoorWasCracked is set and either DOOR_CRACKED is active or _cancelAlarmsIfPossible
            // is false. For example, DoorWasCracked true with no DOOR_CRACKED state and
            // _cancelAlarmsIfPossible true leaves indication on.
            bool useIndication = !(reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))));
            byte relayNumber = reader.Parameters.GetParamAsByte("_output");            
            // Color is 1 when _redOnAccessDenied is set, else 3. The defaults of time 2 and
            // multiplication 3 apply to both the LED and the beeper.
            byte ledColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3;
            byte ledTime = 2;
            byte ledMultiplication = 3;
            byte beeperTime = 2;
            byte beeperMultiplication = 3;

            // если это повторный запрос на доступ, не стоит указывать слишком частую период повторения светодиодной индикации            
            if (requestRepeated)
            {                
                // A repeat period below 20 becomes a single LED pulse of color 1 lasting that
                // period, with the beeper silenced. A longer period is filled with pulses of time
                // 2: for example, 30 gives 30 / (2 * 2) = 7.
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledColor = 1;                                    
                    ledTime = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    ledMultiplication = 1;                    
                    beeperTime = 0;
                    beeperMultiplication = 0;
                }
                else
                {
                    ledColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3;
                    ledTime = 2;
                    ledMultiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (ledTime * 2));
                    beeperTime = 2;
                    beeperMultiplication = 1;
                }
            }

            // apply user reaction
            if (react != null)
            {
                // Each reaction key replaces its computed value only when the key is present and
                // non-empty. This runs after the repeat handling, so the reaction wins over it.
                if(!string.IsNullOrEmpty(react.GetParam("led_color")))
                    ledColor = react.GetParamAsByte("led_color");
                
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                    ledTime = react.GetParamAsByte("led_time");
                
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    ledMultiplication = react.GetParamAsByte("led_multiplication");
                
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                    beeperTime = react.GetParamAsByte("beeper_time");
                
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    beeperMultiplication = react.GetParamAsByte("beeper_multiplication");
            }

            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // The same online-mode test picks subcode 7 or 2 in the positive response, so both
            // replies switch together.
            byte commandCode = onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript ? (byte) 7 : (byte) 2;


            // eventId needs four bytes and reader.Number must have a value. The four zero bytes
            // after 16 fill the slots that the positive response uses for pass-wait settings. Each
            // multi-byte field is written from its highest array index down.
            Command = new byte[] { 31, commandCode, eventId[0],eventId[1],eventId[2],eventId[3],
                                   relayNumber, 0, // 0-й байт = состояние реле (время срабатывания), 1-й байт = задержка открытия в 100мс, от 0 до 255
                                   (byte)reader.Number.Value, 
                                   useIndication ? ledColor : (byte)0, // led_color
                                   useIndication ? ledTime : (byte) 0, // led_time
                                   useIndication ? ledMultiplication : (byte) 0,
                                   useIndication ? beeperTime : (byte) 0,
                                   useIndication ? beeperMultiplication : (byte) 0,
                                   16, // пользовательская реакция включена. 16 - выполнить плата ошибок, 17 - не выполнять плату ошибок при запросе на получение доступа.
                                   0,0,0,0,
                                   eventToLogAr[1], // событие, которое нужно сформировать
                                   eventToLogAr[0],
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
                                   userIdAr[0],
             };
        }
    }    
}
