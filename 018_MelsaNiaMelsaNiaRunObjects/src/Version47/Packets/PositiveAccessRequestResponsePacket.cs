/*
 * Builds the byte command that answers a granted access request: which output to switch and for
 * how long, the LED and beeper pattern, pass-wait settings, the event type, and the user's access
 * mode and id. Values come first from reader parameters. The output and its time depend on whether
 * the user has an access mode above 0. Any non-empty react keys then replace these values. The
 * answer code depends on the reader's online mode in the same way as the denial response.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using DRAREREX.Misc;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.UsersStorage;

    internal class PositiveAccessRequestResponsePacket : Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId,
            Reader reader, Msg react, User user, int additionalData = 0) // [2015-11-04] Amended to have additional data
        {
            Address = address;
            // Both ids stay 0 without a user, or when their text does not parse as an integer.
            int accessModeId = 0;

            int userId = 0;
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessModeId);
                int.TryParse(user.Id, out userId);
            }
            var accessModeIdByteArray = ByteUtils.ConvertInt32ToByteArray(accessModeId);
            var userIdByteArray = ByteUtils.ConvertInt32ToByteArray(userId);
            var additionalDataByteArray = ByteUtils.ConvertInt32ToByteArray(additionalData);

            // Only indices 1 and 0 of this array are placed in the command.
            var eventType = ByteUtils.ConvertInt32ToByteArray(reader.Parameters.GetParamAsByte("_acc_in_event"));

            // Default values
            byte MulitpleFactor = 1; // [2015-01-16] For multi docs
            // An access mode above 0 takes the output number and time factor from the reader's own
            // methods. Otherwise _output is used with factor 10, which leaves _output_time
            // unchanged.
            byte Output = accessModeId > 0 ? (byte)reader.GetOutput2Number() : reader.Parameters.GetParamAsByte("_output"); // [2015-01-16] For multi docs
            int outputTimeFactor = accessModeId > 0 ? reader.GetMultiplyFactor() : 10; // [2015-01-16] For multi docs
            // For example, _output_time 5 with factor 10 gives 5 * 10 / 10 = 5, and with a factor
            // of 20 it gives 10; any fraction is dropped by the byte cast.
            var OutputTime = (byte)(reader.Parameters.GetParamAsDouble("_output_time") * outputTimeFactor / 10d); // CheckH-0111/2013
            byte LedColor = reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen") ? (byte)0 : (byte)2; // CheckH-0112/2013
            // LedTime copies OutputTime here, before react is read, so a react output_time changes
            // only the output time bytes and not the LED time.
            byte LedTime = OutputTime;
            byte LedMultiplication = 1;
            byte BeeperTime = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0; // First number 1
            byte BeeperMultiplication = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
            bool waitForPassEnable = reader.Parameters.GetParamAsBool("_enable_pass_wait");
            byte WaitForPass = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass"); // CheckH-0114/2013
            byte NoAccess = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");

            

            if (react != null)
            {
                // Only numbers above 1 replace the default multiple factor of 1.
                byte doubleUserAuthenticationNumber = react.GetParamAsByte("double_user_authentication_number");
                if (doubleUserAuthenticationNumber > 1)
                {
                    MulitpleFactor = doubleUserAuthenticationNumber;
                }

                if (!string.IsNullOrEmpty(react.GetParam("output")))
                    Output = react.GetParamAsByte("output");
                if (!string.IsNullOrEmpty(react.GetParam("output_time")))
                    OutputTime = react.GetParamAsByte("output_time");
                if (!string.IsNullOrEmpty(react.GetParam("led_color")))
                    LedColor = react.GetParamAsByte("led_color");
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                    LedTime = react.GetParamAsByte("led_time");
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    LedMultiplication = react.GetParamAsByte("led_multiplication");
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                    BeeperTime = react.GetParamAsByte("beeper_time");
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    BeeperMultiplication = react.GetParamAsByte("beeper_multiplication");
                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_enable")))
                    waitForPassEnable = react.GetParamAsBool("wait_for_pass_enable");
                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_log")))
                    WaitForPass = react.GetParamAsByte("wait_for_pass_log");
                if (!string.IsNullOrEmpty(react.GetParam("no_entry_log")))
                    NoAccess = react.GetParamAsByte("no_entry_log");
            }

            // The pass-wait byte carries the multiple factor when waiting is enabled (1 by
            // default, or the react value) and 0 when it is disabled.
            byte WaitForPass2 = waitForPassEnable ? MulitpleFactor : (byte)0; // Allow mulidoc for KD version >=1.2

            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte answerCode = onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript ? (byte)7 : (byte)2;
            // OutputTime is written twice: once after the output number and once as the
            // holding-contact value. All four-byte values are sent from index 3 down to 0.
            Command = new byte[]
            {
                0x1F, answerCode, eventId[0], eventId[1], eventId[2], eventId[3], // CheckH-RUS ID of event
                Output,
                OutputTime,

                (byte)reader.Number, //Reader number
                LedColor, //LED_COLOR
                LedTime, //LED_TIME
                LedMultiplication, //LED_MULTIPLICATION
                BeeperTime, //BEEPER_TIME
                BeeperMultiplication, //BEEPER_MULTIPLICATION
                0x01, //ACCESS_FLAGS                  Flag 0x01 — Valid pass. If there is no flag - data pass is not serviceable
                // Flag 0x08 — It is necessary to output data on the LCD (LCD_DATA)

                
                WaitForPass2, //3  0-disable   // CheckH-0195/2013 7.07.2014
                WaitForPass, //   3
                NoAccess, //3     0-disable
                OutputTime,//3    Holding contact

                eventType[1],
                eventType[0],
                additionalDataByteArray[3],
                additionalDataByteArray[2],
                additionalDataByteArray[1],
                additionalDataByteArray[0],
                accessModeIdByteArray[3],
                accessModeIdByteArray[2],
                accessModeIdByteArray[1],
                accessModeIdByteArray[0],
                userIdByteArray[3],
                userIdByteArray[2],
                userIdByteArray[1],
                userIdByteArray[0]
            };
        }
    }
}
