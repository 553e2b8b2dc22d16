/*
 * Builds the reply granting an access request. It names the output to switch and for how long, the
 * LED and beeper timings, the pass-wait settings, an input event number, extra data, and the
 * user's access mode and id. Values start from reader parameters, and a positive access mode
 * switches to the reader's second output and its multiply factor. Non-empty react parameters then
 * override them one by one. The packet type follows _onlineComEnable as in the negative response.
 */
using System;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class PositiveAccessRequestResponsePacket : Packet
    {

        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, Msg react, User user, int additionalData = 0)
        {
            Address = address;
            int accessMode = 0;
            int userId = 0;

            // No user, or non-numeric text, leaves access mode and user id at 0, which also
            // selects the default output and factor below.
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessMode);
                int.TryParse(user.Id, out userId);
            }   

            byte[] gl = ByteUtils.ConvertInt32ToByteArray(accessMode); // На серваке в устройстве access_mode такого типа.
            byte[] usr = ByteUtils.ConvertInt32ToByteArray(userId);
            byte[] ad = ByteUtils.ConvertInt32ToByteArray(additionalData);
            // _acc_in_event is read as one byte, and only elements 1 and 0 of its converted array
            // are sent.
            byte[] evIn = ByteUtils.ConvertInt32ToByteArray(reader.Parameters.GetParamAsByte("_acc_in_event"));

            byte doubleAuthCount = 1;
            // Access mode above 0 picks the reader's second output and the reader's factor;
            // otherwise the _output parameter and factor 10 are used, which leaves the time
            // unscaled.
            byte outputState = accessMode > 0 ? (byte)reader.GetOutput2Number() : (byte)reader.Parameters.GetParamAsByte("_output");
            int factor = accessMode > 0 ? reader.GetMultiplyFactor() : 10;
            // The output time scales by factor/10: _output_time 5 gives 5 with factor 10 and 10
            // with factor 20; a fractional result such as 2.5 is truncated to 2 by the byte cast.
            byte outputTimer = (byte)(reader.Parameters.GetParamAsDouble("_output_time") * factor / 10);
            byte ledColor = reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen") ? (byte)0 : (byte)2;
            // The LED timer copies the computed output time now. A later react output_time
            // therefore changes the output timer, which is sent twice, but not the LED timer.
            byte ledTimer = (byte)outputTimer;
            byte ledMul = 1;
            byte beepTimer = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
            byte beepMultiplication = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
            bool waitForPass = reader.Parameters.GetParamAsBool("_enable_pass_wait");
            byte waitPassLog = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");
            byte noEntryLog = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");

            if (react != null)
            {
                byte doubleUserAuthenticationNumber;
                // Only counts above 1 replace the default of 1; a react value of 0 or 1 leaves it
                // at 1.
                if ((doubleUserAuthenticationNumber = react.GetParamAsByte("double_user_authentication_number")) > 1)
                    doubleAuthCount = doubleUserAuthenticationNumber;

                if (!String.IsNullOrEmpty(react.GetParam("output")))
                    outputState = react.GetParamAsByte("output");
                if (!String.IsNullOrEmpty(react.GetParam("output_time")))
                    outputTimer = react.GetParamAsByte("output_time");
                if (!String.IsNullOrEmpty(react.GetParam("led_color")))
                    ledColor = react.GetParamAsByte("led_color");
                if (!String.IsNullOrEmpty(react.GetParam("led_time")))
                    ledTimer = react.GetParamAsByte("led_time");
                if (!String.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    ledMul = react.GetParamAsByte("led_multiplication");
                if (!String.IsNullOrEmpty(react.GetParam("beeper_time")))
                    beepTimer = react.GetParamAsByte("beeper_time");
                if (!String.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    beepMultiplication = react.GetParamAsByte("beeper_multiplication");
                if (!String.IsNullOrEmpty(react.GetParam("wait_for_pass_enable")))
                    waitForPass = react.GetParamAsBool("wait_for_pass_enable");
                if (!String.IsNullOrEmpty(react.GetParam("wait_for_pass_log")))
                    waitPassLog = react.GetParamAsByte("wait_for_pass_log");
                if (!String.IsNullOrEmpty(react.GetParam("no_entry_log")))
                    noEntryLog = react.GetParamAsByte("no_entry_log");
            }

            // The pass-wait byte carries the authentication count when waiting is enabled (a react
            // count of 3 gives 3) and is 0 when waiting is off, whatever the count.
            byte enableWaitForPass = waitForPass ? doubleAuthCount : (byte)0;

            OnlineMode mode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte packetType = (mode == OnlineMode.ServerThenScript || mode == OnlineMode.OperatorThenScript) ? (byte)0x07 : (byte)0x02; // 07 с подтверждением исполнения, 02 писать в телеметрию асинхронно

            Command = new byte[]
            {
                0x1F, 
                packetType,
                eventId[0], //id1
                eventId[1], //id2
                eventId[2], //id3
                eventId[3], //id4
                outputState,
                outputTimer,
                (byte)reader.Number.Value,
                ledColor,
                ledTimer,
                ledMul,
                beepTimer,//BEEP Time
                beepMultiplication, //BEEP Multiplication
                1, //Output to enable, 1 is enable
                enableWaitForPass,
                waitPassLog,
                noEntryLog,
                outputTimer,
                //event in
                evIn[1],
                evIn[0],
                //additional data
                ad[3],
                ad[2],
                ad[1],
                ad[0],
                //Access mode
                gl[3],
                gl[2],
                gl[1],
                gl[0],
                //user id
                usr[3],
                usr[2],
                usr[1],
                usr[0]
                //end of packet
            };
        }
    }
}
