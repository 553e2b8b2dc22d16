/*
 * Builds the granted-access reply for a reader event: output, timing, LED, beeper and pass-wait
 * values start from reader parameters, and each can be overridden by a non-empty react parameter
 * of the same role.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    internal class PositiveAccessRequestResponsePacket : Packet
    {
        internal PositiveAccessRequestResponsePacket(byte address, byte[] eventId, BaseReader reader, Msg react)
        {
            Address = address;
            var time = reader.Parameters.GetParamAsByte("_acc_in_event");
            byte counter = 1;
            var outputNumber = reader.Parameters.GetParamAsByte("_output");
            var outtime = reader.Parameters.GetParamAsByte("_output_time");
            // The LED color defaults to 0 when _ledOffIfRelayOpen is set and to 2 otherwise, lit
            // once for _output_time; the beeper sounds once for one unit only with
            // _beepOnAccessGranted, and is silent without it.
            var positiveRequestColor = reader.Parameters.GetParamAsBool("_ledOffIfRelayOpen") ? (byte)0 : (byte)2;
            var positiveRequestColorTime = reader.Parameters.GetParamAsByte("_output_time");
            byte positiveRequestColorCounter = 1;
            var beepTime = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;
            var beepCounter = reader.Parameters.GetParamAsBool("_beepOnAccessGranted") ? (byte)1 : (byte)0;

            var enableWaitPass = reader.Parameters.GetParamAsBool("_enable_pass_wait");
            var waitForPassLog = (byte)reader.Parameters.GetParamAsInt32("_wait_for_pass");
            var noEntryLog = (byte)reader.Parameters.GetParamAsInt32("_access_without_pass");

            if (react != null)
            {
                // double_user_authentication_number replaces the counter of 1 only when it is
                // above 1, so a value of 0 or 1 keeps 1.
                var v = react.GetParamAsByte("double_user_authentication_number");
                if (v > 1) counter = v;
                if (!string.IsNullOrEmpty(react.GetParam("output")))
                    outputNumber = react.GetParamAsByte("output");
                if (!string.IsNullOrEmpty(react.GetParam("output_time")))
                    outtime = react.GetParamAsByte("output_time");
                if (!string.IsNullOrEmpty(react.GetParam("led_color")))
                    positiveRequestColor = react.GetParamAsByte("led_color");
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                    positiveRequestColorTime = react.GetParamAsByte("led_time");
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    positiveRequestColorCounter = react.GetParamAsByte("led_multiplication");
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                    beepTime = react.GetParamAsByte("beeper_time");
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    beepCounter = react.GetParamAsByte("beeper_multiplication");
                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_enable")))
                    enableWaitPass = react.GetParamAsBool("wait_for_pass_enable");
                if (!string.IsNullOrEmpty(react.GetParam("wait_for_pass_log")))
                    waitForPassLog = react.GetParamAsByte("wait_for_pass_log");
                if (!string.IsNullOrEmpty(react.GetParam("no_entry_log")))
                    noEntryLog = react.GetParamAsByte("no_entry_log");
            }

            // The counter reaches the packet only with pass waiting enabled; otherwise that byte
            // is 0, so a counter of 3 with waiting off sends 0.
            var counterDoubleUser = enableWaitPass ? counter : (byte)0;

            // Twenty bytes in which outtime appears twice; reader.Number must have a value, or
            // Value throws InvalidOperationException.
            Command = new byte[] { 0x1F, 0x02, eventId[0], eventId[1], eventId[2], eventId[3],
									outputNumber, outtime, (byte)reader.Number.Value,
			                        positiveRequestColor, positiveRequestColorTime, positiveRequestColorCounter,
									beepTime, beepCounter, 0x01, counterDoubleUser, waitForPassLog, noEntryLog, outtime, time };
        }
    }
}
