/*
 * Builds the byte command that answers a denied access request from a reader, with the event id,
 * reader number, LED and beeper pattern, and user details. The light and sound settings start from
 * fixed values and are replaced by a countdown pattern when the request is repeated. Any non-empty
 * keys in the react message then override them. All five settings are zeroed when an alarm or
 * cracked-door condition applies. The answer code and the user fields depend on reader parameters
 * and on whether a user is given.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using DRAREREX.Misc;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.UsersStorage;

    internal class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId,
            Reader reader, bool DoorWasCracked, Msg react,
            bool requestRepeated, User user, uint additionalData = 0, int eventToLog = 0xc0) 
        {
            Address = address;

            // Both ids stay 0 when no user is given, and int.TryParse also leaves 0 when the text
            // is not a number, so a bad value does not throw here.
            int accessModeId = 0;
            int userId = 0;
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessModeId);
                int.TryParse(user.Id, out userId);
            }
            var accessModeIdByteArray = ByteUtils.ConvertInt32ToByteArray(accessModeId);
            var userIdByteArray = ByteUtils.ConvertInt32ToByteArray(userId);
            var additionalDataByteArray = ByteUtils.ConvertUint32ToByteArray(additionalData);
            var eventToLogByteArray = ByteUtils.ConvertInt32ToByteArray(eventToLog);

            // CheckH-0185/2013 from 27/12/2013 - LEDs and beeper are only used if no alarm is active
            bool disableActiveLed = !(reader.IsAlarmActive() ||
                                    (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))));

            byte output = reader.Parameters.GetParamAsByte("_output");
            byte ledColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3; // CheckH-0112/2013
            byte ledTime = 2;
            byte ledMultiplication = 3;
            byte beeperTime = 2;
            byte beeperMultiplication = 3;
            // With _onlineComReqTime below 20, the LED shows color 1 once for that many time units
            // with no beep; for example, 10 gives time 10 and multiplication 1. Otherwise the LED
            // blinks with time 2 and a count of _onlineComReqTime / 4, so 60 gives 15, with one
            // beep.
            if (requestRepeated)
            {
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledColor = (byte)1;
                    ledTime = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    ledMultiplication = 1;
                    beeperTime = 0;
                    beeperMultiplication = 0;
                }
                else
                {
                    ledColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3; // CheckH-0112/2013
                    ledTime = (byte)2;
                    ledMultiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (ledTime * 2));
                    beeperTime = (byte)2;
                    beeperMultiplication = (byte)1;
                }
            }

            // CheckH-0112/2013 29/12/2013 Discuss re-fusion parameters of notifications of LEDs and speakers
            if (react != null)
            {
                // React keys win over both the defaults and the repeated-request values because
                // they are applied last, and an empty or missing key keeps the earlier value.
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
            }

            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // Answer code 7 is used for the two script-fallback online modes and 2 for every other
            // mode.
            byte answerCode = onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript ? (byte)7 : (byte)2;
            // The five LED and beeper bytes are sent as 0 whenever disableActiveLed is false. That
            // happens when an alarm is active, or when the door was cracked and either the
            // cracked-door state is active or _cancelAlarmsIfPossible is off. The four-byte values
            // are written from index 3 down to 0, and only indices 1 and 0 of eventToLog are sent.
            Command = new byte[]
            {
                0x1F, answerCode, eventId[0], eventId[1], eventId[2], eventId[3], // CheckH-RUS ID of event
                output, 
                0x00,   //BEEP_TIME

                (byte)reader.Number, //Reader number
                (byte)(disableActiveLed ? ledColor : 0), //LED_COLOR
                (byte)(disableActiveLed ? ledTime : 0), //LED_TIME
                (byte)(disableActiveLed ? ledMultiplication : 0), //LED_MULTIPLICATION
                (byte)(disableActiveLed ? beeperTime : 0), //BEEPER_TIME
                (byte)(disableActiveLed ? beeperMultiplication : 0), //BEEPER_MULTIPLICATION
                0x10, //ACCESS_FLAGS                  Flag 0x10 — There is valid data from the operator
                
                0x00, // 4 bytes
                0x00, //
                0x00, //
                0x00, //  
                
                eventToLogByteArray[1], //WHAT
                eventToLogByteArray[0], //
                additionalDataByteArray[3], // WHO
                additionalDataByteArray[2], // 
                additionalDataByteArray[1], //
                additionalDataByteArray[0], // 
                accessModeIdByteArray[3], // 
                accessModeIdByteArray[2], // 
                accessModeIdByteArray[1], // 
                accessModeIdByteArray[0], // 
                userIdByteArray[3], // 
                userIdByteArray[2], // 
                userIdByteArray[1], // 
                userIdByteArray[0]  // 
            };
        }
    }
}
