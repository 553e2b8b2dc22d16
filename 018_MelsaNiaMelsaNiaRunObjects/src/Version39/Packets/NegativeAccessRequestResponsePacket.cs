/*
 * Builds the denied-access reply for a reader event. LED and beeper values start from reader
 * parameters, change for a repeated request, and can be overridden by non-empty led_ and beeper_
 * parameters in react; all five are sent as zero when the reader's alarm or door-cracked state
 * suppresses feedback.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    internal class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, byte b23, byte b24,
            byte b25, byte b26, bool DoorWasCracked, Msg react, bool requestRepeated)
        {
            Address = address;
            // Feedback is suppressed when the reader has an active alarm, or when the door was
            // cracked and either the reader reports DOOR_CRACKED or _cancelAlarmsIfPossible is
            // off.
            var writeToAuditLog = (reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))) ? 0x00 : 0x01) != 0x00;
            var output = reader.Parameters.GetParamAsByte("_output");
            var negativeReguestColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)0x01 : (byte)0x03;
            byte red_time = 0x01, red_multiplication = 0x03, beep_time = 0x01, beep_multiplication = 0x03;
            if (requestRepeated)
            {
                // Below 20, the LED uses color 1, lit once for _onlineComReqTime, with no beep;
                // otherwise LED time 2 is repeated time/4 times, so 30 gives 7 with one short
                // beep.
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    negativeReguestColor = 1;
                    red_time = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    red_multiplication = 1;
                    beep_time = 0;
                    beep_multiplication = 0;
                }
                else
                {
                    negativeReguestColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3;
                    red_time = 2;
                    red_multiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (red_time * 2));
                    beep_time = 2;
                    beep_multiplication = 1;
                }
            }

            if (react != null)
            {
                if (!string.IsNullOrEmpty(react.GetParam("led_color")))
                    negativeReguestColor = react.GetParamAsByte("led_color");
                if (!string.IsNullOrEmpty(react.GetParam("led_time")))
                    red_time = react.GetParamAsByte("led_time");
                if (!string.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    red_multiplication = react.GetParamAsByte("led_multiplication");
                if (!string.IsNullOrEmpty(react.GetParam("beeper_time")))
                    beep_time = react.GetParamAsByte("beeper_time");
                if (!string.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    beep_multiplication = react.GetParamAsByte("beeper_multiplication");
            }

            // Twenty-four bytes ending with the caller's b23 to b26; reader.Number must have a
            // value, or Value throws InvalidOperationException.
            Command = new byte[] { 0x1F, 0x02, eventId[0], eventId[1], eventId[2], eventId[3], output, 0x00, (byte)reader.Number.Value,
								writeToAuditLog ? negativeReguestColor : (byte)0,
								writeToAuditLog ? red_time : (byte)0,
								writeToAuditLog ? red_multiplication : (byte)0,
								writeToAuditLog ? beep_time : (byte)0,
								writeToAuditLog ? beep_multiplication : (byte)0,
								0x00, 0x00, 0x00, 0x00, 0x00, 0xC0, b23, b24, b25, b26 };
        }
    }
}
