/*
 * Builds the 12-byte 0x32 command that sets a reader's red, green and beeper timings and counters
 * plus a standby time. Each value starts from a default and is replaced only by a non-empty react
 * field. react is required, because GetParam is called on it without a null check.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class SetReaderPacket : Packet
    {
        internal SetReaderPacket(byte address, Reader reader, Msg react)
        {
            Address = address;
            var timeToStandby = 20;
            byte rR1 = 0;
            byte rR2 = 0;
            byte rCR = 0;
            byte rG1 = 1;
            byte rG2 = 1;
            byte rCG = 5;
            byte rBR1 = 1;
            byte rBR2 = 1;
            byte rCB = 5;
            // The standby time defaults to 20 when react has no time_to_stand_by.
            if (!String.IsNullOrEmpty(react.GetParam("time_to_stand_by")))
                timeToStandby = Math.Min(react.GetParamAsInt32("time_to_stand_by"), int.MaxValue);
            if (!String.IsNullOrEmpty(react.GetParam("red_time_1")))
                rR1 = react.GetParamAsByte("red_time_1");
            if (!String.IsNullOrEmpty(react.GetParam("red_time_2")))
                rR2 = react.GetParamAsByte("red_time_2");
            // Counters are capped at 128, so a red_counter of 200 is sent as 128; the green and
            // beeper counters below are capped the same way.
            if (!String.IsNullOrEmpty(react.GetParam("red_counter")))
                rCR = Math.Min(react.GetParamAsByte("red_counter"), (byte)128);
            if (!String.IsNullOrEmpty(react.GetParam("green_time_1")))
                rG1 = react.GetParamAsByte("green_time_1");
            if (!String.IsNullOrEmpty(react.GetParam("green_time_2")))
                rG2 = react.GetParamAsByte("green_time_2");
            if (!String.IsNullOrEmpty(react.GetParam("green_counter")))
                rCG = Math.Min(react.GetParamAsByte("green_counter"), (byte)128);
            if (!String.IsNullOrEmpty(react.GetParam("beep_time_1")))
                rBR1 = react.GetParamAsByte("beep_time_1");
            if (!String.IsNullOrEmpty(react.GetParam("beep_time_2")))
                rBR2 = react.GetParamAsByte("beep_time_2");
            if (!String.IsNullOrEmpty(react.GetParam("beep_counter")))
                rCB = Math.Min(react.GetParamAsByte("beep_counter"), (byte)128);

            // Only element 0 of the converted standby time is sent, so the command carries a
            // single byte of that value.
            var timeToStandbybytes = ByteUtils.ConvertInt32ToByteArray(timeToStandby);
            // Each colour is sent as time 2, time 1, then counter, so rR2 comes before rR1;
            // reader.Number must have a value because .Value is read.
            Command = new byte[] { 0x32, (byte)reader.Number.Value, timeToStandbybytes[0],
                    rR2, rR1, rCR,
                    rG2, rG1, rCG,
                    rBR2, rBR1, rCB };
        }
    }
}
