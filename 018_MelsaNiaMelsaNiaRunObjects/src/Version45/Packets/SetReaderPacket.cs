/*
 * Builds a 15-byte 0x32 command that sets a reader's red, green and buzzer pattern along with a
 * four-byte time value taken from time_to_stand_by. Defaults are fixed in code, and each reaction
 * key that is present and non-empty replaces one of them. The reaction must not be null, because
 * it is read without a check.
 */
using MelsaNia.MelsaNiaRun.Objects.Version45.Extensions;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class SetReaderPacket : MelsaNiaRun.Packets.Packet
    {
        internal SetReaderPacket(byte address, Reader reader, DRAREREX.Misc.Msg react)
        {
            Address = address;
            // The default of 20 is sent when the reaction lacks time_to_stand_by.
            int chgTimeMsInt = 20;
            // Red is off by default, while green and the buzzer default to time 1, interval 1 and
            // count 5.
            byte redTime1 = 0x00;// Red
            byte redTime2 = 0x00;// Red Interval
            byte redCounter = 0x00;// Red count
            byte greenTime1 = 0x01;// Green
            byte greenTime2 = 0x01;// Green Interval
            byte greenCounter = 0x05; // Green count
            byte buzrTime1 = 0x01; // Buzzer Time
            byte buzrTime2 = 0x01; // Buzzer Interval
            byte buzrCounter = 0x05; // Buzzer count
            if (!string.IsNullOrEmpty(react.GetParam("time_to_stand_by")))
            {
                chgTimeMsInt = Math.Min(react.GetParamAsInt32("time_to_stand_by"), int.MaxValue);
            }
            if (!string.IsNullOrEmpty(react.GetParam("red_time_1"))) 
            {
                redTime1 = react.GetParamAsByte("red_time_1");
            }
            if (!string.IsNullOrEmpty(react.GetParam("red_time_2")))
            {
                redTime2 = react.GetParamAsByte("red_time_2");
            }
            if (!string.IsNullOrEmpty(react.GetParam("red_counter")))
            {
                // Math.Min caps each counter at 128, e.g. 200 becomes 128 while 50 passes
                // unchanged.
                redCounter = Math.Min(react.GetParamAsByte("red_counter"), (byte)128);
            }
            if (!string.IsNullOrEmpty(react.GetParam("green_time_1")))
            {
                greenTime1 = react.GetParamAsByte("green_time_1");
            }
            if (!string.IsNullOrEmpty(react.GetParam("green_time_2")))
            {
                greenTime2 = react.GetParamAsByte("green_time_2");
            }
            if (!string.IsNullOrEmpty(react.GetParam("green_counter")))
            {
                greenCounter = Math.Min(react.GetParamAsByte("green_counter"), (byte)128);
            }
            if (!string.IsNullOrEmpty(react.GetParam("beep_time_1")))
            {
                buzrTime1 = react.GetParamAsByte("beep_time_1");
            }
            if (!string.IsNullOrEmpty(react.GetParam("beep_time_2")))
            {
                buzrTime2 = react.GetParamAsByte("beep_time_2");
            }
            if (!string.IsNullOrEmpty(react.GetParam("beep_counter")))
            {
                buzrCounter = Math.Min(react.GetParamAsByte("beep_counter"), (byte)128);
            }

            byte[] chgTimeB = ByteUtils.ConvertInt32ToByteArray(chgTimeMsInt);

            
            // After the reader number come the time value's four bytes in reversed array order.
            // Then red, green and the buzzer each send their interval before their time, with the
            // count last.
            Command = new byte[] { 0x32, (byte)reader.Number.Value, chgTimeB[3], chgTimeB[2], chgTimeB[1], chgTimeB[0],
                                   redTime2, redTime1, redCounter, greenTime2, greenTime1, greenCounter,
                                   buzrTime2, buzrTime1, buzrCounter };
        }
    }
}
