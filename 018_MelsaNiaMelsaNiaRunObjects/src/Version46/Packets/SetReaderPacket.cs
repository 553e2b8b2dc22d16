/*
 * Builds the 0x32 command that sets one reader's standby timeout and its red, green and beeper
 * patterns, each given as two times and a counter. The defaults are timeout 20, red all 0, and
 * green and beeper 1, 1, 5. Each non-empty react parameter overrides its default.
 */
using System;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class SetReaderPacket : Packet
    {
        internal SetReaderPacket(byte address, Reader reader, Msg react)
        {
            Address = address;
            Int32 timeout = 20;
            byte redTime1 = 0;
            byte redTime2 = 0;
            byte redCount = 0;

            byte greenTime1 = 1;
            byte greenTime2 = 1;
            byte greenCount = 5;

            byte beepTime1 = 1;
            byte beepTime2 = 1;
            byte beepCount = 5;

            // react is read for every parameter without a null check, so callers must pass a
            // message.
            if (!String.IsNullOrEmpty(react.GetParam("time_to_stand_by")))
                timeout = Math.Min(react.GetParamAsInt32("time_to_stand_by"), Int32.MaxValue);
            if (!String.IsNullOrEmpty(react.GetParam("red_time_1")))
                redTime1 = react.GetParamAsByte("red_time_1");
            if (!String.IsNullOrEmpty(react.GetParam("red_time_2")))
                redTime2 = react.GetParamAsByte("red_time_2");
            // Counters are capped at 128, so a red_counter of 200 is sent as 128; the times are
            // sent uncapped.
            if (!String.IsNullOrEmpty(react.GetParam("red_counter")))
                redCount = Math.Min(react.GetParamAsByte("red_counter"), (byte)128);
            if (!String.IsNullOrEmpty(react.GetParam("green_time_1")))
                greenTime1 = react.GetParamAsByte("green_time_1");
            if (!String.IsNullOrEmpty(react.GetParam("green_time_2")))
                greenTime2 = react.GetParamAsByte("green_time_2");
            if (!String.IsNullOrEmpty(react.GetParam("green_counter")))
                greenCount = Math.Min(react.GetParamAsByte("green_counter"), (byte)128);
            if (!String.IsNullOrEmpty(react.GetParam("beep_time_1")))
                beepTime1 = react.GetParamAsByte("beep_time_1");
            if (!String.IsNullOrEmpty(react.GetParam("beep_time_2")))
                beepTime2 = react.GetParamAsByte("beep_time_2");
            if (!String.IsNullOrEmpty(react.GetParam("beep_counter")))
                beepCount = Math.Min(react.GetParamAsByte("beep_counter"), (byte)128);

            // The timeout goes out as four bytes from index 3 down to 0, and each colour's second
            // time precedes its first in the packet.
            byte[] t = ByteUtils.ConvertInt32ToByteArray(timeout);

            Command = new byte[]
            {
                0x32, //set reader
                ((byte) reader.Number),
                t[3],
                t[2],
                t[1],
                t[0],
                redTime2,
                redTime1,
                redCount,
                greenTime2,
                greenTime1,
                greenCount,
                beepTime2,
                beepTime1,
                beepCount
            };
        }
    }
}
