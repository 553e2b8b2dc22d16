/*
 * Builds the command that configures one reader's stand-by time and its red, green and beeper
 * patterns. Each value starts at a default and is replaced by the matching react key when that key
 * is non-empty, with the three counters capped at 128. React is read without a null check, so it
 * must be supplied.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;
    using System;
    using DRAREREX.Misc;

    internal class SetReaderPacket : Packet
    {
        internal SetReaderPacket(byte address, Reader reader, Msg react) // CheckH-0194/2013 2.07.2014 Amended to have react
        {
            Address = address;
                // Defaults are a stand-by time of 20, the red pattern off, and green and beeper
                // each at times 1 and 1 with a count of 5.
                int timeToStandBy = 20;
                byte red_time_1 = 0x00;
                byte red_time_2 = 0x00;
                byte red_counter = 0x00;
                byte green_time_1 = 1;
                byte green_time_2 = 1;
                byte green_counter = 5;
                byte beep_time_1 = 1;
                byte beep_time_2 = 1;
                byte beep_counter = 5;

            //  CheckH-0194/2013
            if (!string.IsNullOrEmpty(react.GetParam("time_to_stand_by")))
                timeToStandBy = Math.Min(react.GetParamAsInt32("time_to_stand_by"), int.MaxValue);
            if (!string.IsNullOrEmpty(react.GetParam("red_time_1")))
                red_time_1 = react.GetParamAsByte("red_time_1");
            if (!string.IsNullOrEmpty(react.GetParam("red_time_2")))
                red_time_2 = react.GetParamAsByte("red_time_2");
            // Math.Min caps the counter, so a react value of 200 is sent as 128.
            if (!string.IsNullOrEmpty(react.GetParam("red_counter")))
                red_counter = Math.Min(react.GetParamAsByte("red_counter"), (byte)128);
            if (!string.IsNullOrEmpty(react.GetParam("green_time_1")))
                green_time_1 = react.GetParamAsByte("green_time_1");
            if (!string.IsNullOrEmpty(react.GetParam("green_time_2")))
                green_time_2 = react.GetParamAsByte("green_time_2");
            if (!string.IsNullOrEmpty(react.GetParam("green_counter")))
                green_counter = Math.Min(react.GetParamAsByte("green_counter"), (byte)128);

            if (!string.IsNullOrEmpty(react.GetParam("beep_time_1")))
                beep_time_1 = react.GetParamAsByte("beep_time_1");
            if (!string.IsNullOrEmpty(react.GetParam("beep_time_2")))
                beep_time_2 = react.GetParamAsByte("beep_time_2");
            if (!string.IsNullOrEmpty(react.GetParam("beep_counter")))
                beep_counter = Math.Min(react.GetParamAsByte("beep_counter"), (byte)128);

            // The stand-by time is sent as four bytes from index 3 down to 0.
            var timeToStandByBytes = ByteUtils.ConvertInt32ToByteArray(timeToStandBy);
            // For each colour and for the beeper, the second time is written before the first,
            // then the counter, so the byte order differs from the order of the variables above.
            Command = new byte[]
                          {
                              0x32, //CheckH-0201/2013 21/07/2014 Amended
                              (byte)reader.Number,
                              timeToStandByBytes[3],
							  timeToStandByBytes[2],
							  timeToStandByBytes[1],
							  timeToStandByBytes[0],
                              red_time_2,
                              red_time_1,
                              red_counter,
                              green_time_2,
                              green_time_1,
                              green_counter,
                              beep_time_2,
                              beep_time_1,
                              beep_counter
                          };
        }
    }
}
