/*
 * Builds the reply that refuses an access request: a 33-byte command holding the request's
 * four-byte event id, the output, the reader number, an LED and beeper pattern, a log event code,
 * additional data, the user's access mode and numeric id. Signal values start from fixed defaults
 * and are reworked when the request is repeated. The reaction message then overrides them field by
 * field, and they are finally zeroed if alarm state calls for silence. The reader's online mode
 * picks the response code.
 */
using MelsaNia.MelsaNiaRun.Objects.Version45.Extensions;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class NegativeAccessRequestResponsePacket : MelsaNiaRun.Packets.Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, bool DoorWasCracked, DRAREREX.Misc.Msg react, bool requestRepeated, UsersStorage.User user, uint additionalData = 0, int eventToLog = 0xC0)
        {
            Address = address;
            
            // Both values stay zero when the user is null or when TryParse meets a non-numeric
            // value, so a parse failure passes silently as zero.
            int accessMode = 0;
            int userId = 0;
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessMode);
                int.TryParse(user.Id, out userId);
            }
             
            // The numeric fields are later written from array index 3 down to 0, or 1 down to 0
            // for the event code, which reverses the order ByteUtils returns them in.
            byte[] accessModeBytes = ByteUtils.ConvertInt32ToByteArray(accessMode);
            byte[] userIdBytes = ByteUtils.ConvertInt32ToByteArray(userId);
            byte[] additionalDataBytes = ByteUtils.ConvertUint32ToByteArray(additionalData);
            byte[] eventToLogBytes = ByteUtils.ConvertInt32ToByteArray(eventToLog);

            // Signals are suppressed when the reader's alarm is active, or when the door was
            // cracked and either the door-cracked state is active or _cancelAlarmsIfPossible is
            // off; e.g. a cracked door with the cancel option on and no active door-cracked state
            // still emits signals.
            bool emitSignals = !(reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))));
            byte outputToActivate = reader.Parameters.GetParamAsByte("_output");
            byte ledColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)0x01 : (byte)0x03; // 1.Red,2.Yelow,3.Green
            // Default denial pattern: a 2-second LED and a 2-second beep, each multiplied by 3.
            byte ledTimeSeconds = 0x02;
            byte ledMultiplication = 0x03;
            byte beeperTimeSeconds = 0x02;
            byte beeperMultiplication = 0x03;
            if (requestRepeated)
            {
                // Below 20, the LED stays on once for the whole wait and the beeper is silent;
                // e.g. 10 gives led_time 10 with multiplication 1.
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledColor = 0x01;
                    ledTimeSeconds = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    ledMultiplication = 0x01;
                    beeperTimeSeconds = 0x00;
                    beeperMultiplication = 0x00;
                }
                else
                {
                    ledColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)0x02 : (byte)0x03;
                    ledTimeSeconds = 0x02; //according to instructions on v4 Brigadier, maximum led_time should be less or equal than 255
                    // Integer division spreads the wait over 4-second steps, e.g. 30 gives 30 / 4
                    // = 7. The byte cast keeps only the low 8 bits, so 1024 gives 256 and sends 0.
                    ledMultiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (ledTimeSeconds * 2));
                    beeperTimeSeconds = 0x02;
                    beeperMultiplication = 0x01;
                }
            }
            // Each reaction key overrides only when it is present and non-empty. Because this runs
            // after the repeated-request logic, a reaction wins over both the defaults and the
            // waiting pattern, yet emitSignals can still zero the result.
            if (react != null)
            {
                if (!string.IsNullOrEmpty(react.GetParam("led_color")))
                {
                    ledColor = react.GetParamAsByte("led_color");
                }
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                {
                    ledTimeSeconds = react.GetParamAsByte("led_time");
                }
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                {
                    ledMultiplication = react.GetParamAsByte("led_multiplication");
                }
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                {
                    beeperTimeSeconds = react.GetParamAsByte("beeper_time");
                }
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                {
                    beeperMultiplication = react.GetParamAsByte("beeper_multiplication");
                }
            }
            // The integer parameter is cast straight to OnlineMode; only the two ...ThenScript
            // modes select 0x07.
            OnlineMode readerOnlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte responseCommand = (readerOnlineMode == OnlineMode.ServerThenScript || readerOnlineMode == OnlineMode.OperatorThenScript) ? (byte)0x07 : (byte)0x02; // 2 is for PASS/FACE BYPASS/NOT_ENTER; 7 is for BYPASS2/PASS2/FACE_NOT_ENTER

            // eventId must hold at least four bytes, which are copied in their own order, unlike
            // the reversed numeric fields. Bytes 8 and 16 to 19 are always zero, and byte 15 is 16
            // here against 1 in the positive reply.
            Command = new byte[] { 0x1F, responseCommand, eventId[0], eventId[1], eventId[2], eventId[3], // 1 command, 2 response, 3-6 eventId
                outputToActivate,               // 7 output
                0x00,                           // 8 money counter
                (byte)reader.Number.Value,      // 9 reader
                emitSignals ? ledColor : (byte)0x00,            // 10 led_color
                emitSignals ? ledTimeSeconds : (byte)0x00,      // 11 led_time
                emitSignals ? ledMultiplication : (byte)0x00,   // 12 led_multiplication
                emitSignals ? beeperTimeSeconds : (byte)0x00,   // 13 beeper_time
                emitSignals ? beeperMultiplication : (byte)0x00,// 14 beeper_multiplication
                (byte)16, // 15 personal message
                0x00, // 16 message byte 1
                0x00, // 17 message byte 2
                0x00, // 18 message byte 3
                0x00, // 19 message byte 4
                eventToLogBytes[1], // 20 event byte 1
                eventToLogBytes[0], // 21 event byte 2
                additionalDataBytes[3], // 22 event additional info byte 1
                additionalDataBytes[2], // 23 event additional info byte 2
                additionalDataBytes[1], // 24 event additional info byte 3
                additionalDataBytes[0], // 25 event additional info byte 4
                accessModeBytes[3], // 26 Entry/Exit byte 1
                accessModeBytes[2], // 27 Entry/Exit byte 2
                accessModeBytes[1], // 28 Entry/Exit byte 3
                accessModeBytes[0], // 29 Entry/Exit byte 4
                userIdBytes[3], // 30 EmployeeId byte 1
                userIdBytes[2], // 31 EmployeeId byte 2
                userIdBytes[1], // 32 EmployeeId byte 3
                userIdBytes[0] // 33 EmployeeId byte 4
            };
        }
    }
}
