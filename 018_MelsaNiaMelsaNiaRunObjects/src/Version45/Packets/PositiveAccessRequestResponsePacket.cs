/*
 * Builds the reply that grants an access request: a 33-byte command with the event id, the output
 * to switch and its on-time, the reader number, LED and beeper bytes, pass-wait settings, a log
 * event code, additional data, the access mode and the user id. Values come first from reader
 * parameters; whether the user's access mode is above zero decides the output and its timing. A
 * reaction message, when present, then overrides each field it supplies. As in the denial reply,
 * the reader's online mode picks the response code.
 */
using MelsaNia.MelsaNiaRun.Objects.Version45.Extensions;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class PositiveAccessRequestResponsePacket : MelsaNiaRun.Packets.Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, DRAREREX.Misc.Msg react, UsersStorage.User user, int additionalData = 0)
        {
            Address = address;

            // A null user or unparsable text leaves both values at zero, which also selects the
            // plain output and the default timing factor below.
            int accessMode = 0;
            int userId = 0;
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessMode);
                int.TryParse(user.Id, out userId);
            }
            byte[] accessModeBytes = ByteUtils.ConvertInt32ToByteArray(accessMode);
            byte[] userIdBytes = ByteUtils.ConvertInt32ToByteArray(userId);
            byte[] additionalDataBytes = ByteUtils.ConvertInt32ToByteArray(additionalData);
            // Only array entries 1 and 0 of this converted value are sent, as bytes 20 and 21.
            byte[] accInEventBytes = ByteUtils.ConvertInt32ToByteArray(reader.Parameters.GetParamAsByte("_acc_in_event"));

            // This value is sent in byte 16 only when pass waiting is enabled. It stays 1 unless
            // the reaction asks for a number above 1.
            byte FioGetDoubleUser = 0x01;
            byte outputToActivate = (accessMode > 0) ? (byte)reader.GetOutput2Number() : reader.Parameters.GetParamAsByte("_output");
            // A positive access mode uses the reader's second output and its own factor. Otherwise
            // the factor is 10, so timeOn works out equal to _output_time.
            int multiplicationFactor = (accessMode > 0)?reader.GetMultiplyFactor():10; //10 by default == 1 second
            // E.g. an _output_time of 3.5 with factor 10 gives 35 / 10 = 3.5, which the byte cast
            // truncates to 3; with a factor of 20 it gives 7.
            byte timeOn = (byte)((reader.Parameters.GetParamAsDouble("_output_time") * multiplicationFactor) / 10);
            byte reserv = (reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen")) ? (byte)0x00 : (byte)0x02; // For LED
            // The period is copied at this point, so a later output_time override changes timeOn
            // but not the LED period unless led_time is also given.
            byte reservPeriod = timeOn;
            byte reservMultiplication = 0x01;
            // Both beeper bytes are 1 when _beepOnAccessGranted is set and 0 otherwise.
            byte moneyCounterOne = (reader.Parameters.GetParamAsBool("_beepOnAccessGranted")) ? (byte)0x01 : (byte)0x00; // For LED
            byte moneyCounterTwo = (reader.Parameters.GetParamAsBool("_beepOnAccessGranted")) ? (byte)0x01 : (byte)0x00; // For Buzzer

            bool pass_wait_enable = reader.Parameters.GetParamAsBool("_enable_pass_wait");
            // Both log bytes are int parameters cast down to their low 8 bits.
            byte pass_wait_enable_byte = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");
            byte no_entry_log = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");

            if (react != null)
            {
                // This key is read without the presence check used for the other keys; a value of
                // 0 or 1 keeps the default of 1.
                byte doubleUserAuthenticationValue = react.GetParamAsByte("double_user_authentication_number");
                if (doubleUserAuthenticationValue > 1)
                {
                    FioGetDoubleUser = doubleUserAuthenticationValue;
                }

                // The remaining keys override only when present and non-empty, so an absent key
                // keeps the value derived from the reader parameters.
                if (!string.IsNullOrEmpty(react.GetParam("output")))
                {
                    outputToActivate = react.GetParamAsByte("output");
                }
                if (!string.IsNullOrEmpty(react.GetParam("output_time")))
                {
                    timeOn = react.GetParamAsByte("output_time");
                }
                if (!string.IsNullOrEmpty(react.GetParam("led_color")))
                {
                    reserv = react.GetParamAsByte("led_color"); // For LED
                }
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                {
                    reservPeriod = react.GetParamAsByte("led_time");
                }
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                {
                    reservMultiplication = react.GetParamAsByte("led_multiplication");
                }
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                {
                    moneyCounterOne = react.GetParamAsByte("beeper_time"); // For LED
                }
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                {
                    moneyCounterTwo = react.GetParamAsByte("beeper_multiplication"); // For Buzzer
                }
                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_enable")))
                {
                    pass_wait_enable = react.GetParamAsBool("wait_for_pass_enable");
                }
                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_log")))
                {
                    pass_wait_enable_byte = react.GetParamAsByte("wait_for_pass_log");
                }
                if (!string.IsNullOrEmpty(react.GetParam("no_entry_log")))
                {
                    no_entry_log = react.GetParamAsByte("no_entry_log");
                }
            }

            // This is computed after the overrides, so wait_for_pass_enable from the reaction
            // decides whether the user count or zero is sent.
            byte pass_wait_enable_params = (pass_wait_enable) ? FioGetDoubleUser : (byte)0x00;
            OnlineMode readerOnlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte responseCommand = (readerOnlineMode == OnlineMode.ServerThenScript || readerOnlineMode == OnlineMode.OperatorThenScript) ? (byte)0x07 : (byte)0x02; // 2 is for PASS/FACE BYPASS/NOT_ENTER; 7 is for BYPASS2/PASS2/FACE_NOT_ENTER
            // timeOn appears twice, in bytes 8 and 19, and byte 15 is 1 here against 16 in the
            // denial reply.
            Command = new byte[] { 0x1F, responseCommand , eventId[0], eventId[1], eventId[2], eventId[3],
                                        outputToActivate, // 7
                                        timeOn, // 8 out 
                                        (byte)reader.Number.Value, // 9 reader 
                                        reserv, // 10 led_color  
                                        reservPeriod, // 11 led_time  
                                        reservMultiplication, // 12 led_multiplication   
                                        moneyCounterOne, // 13 beeper_time  
                                        moneyCounterTwo, // 14 beeper_multiplication  
                                        (byte)1, // 15 personal message
                                        pass_wait_enable_params, // 16 wait_for_pass  
                                        pass_wait_enable_byte, // 17 wait_for_pass_log 
                                        no_entry_log, // 18 no_entry_log 
                                        timeOn, // 19 event param,  additional param 
                                        accInEventBytes[1], // 20 event byte 1  
                                        accInEventBytes[0], // 21 event byte 2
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
