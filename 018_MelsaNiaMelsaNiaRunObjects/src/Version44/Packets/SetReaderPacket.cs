using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    /// <summary>
    /// Builds command 0x32, which sets one reader's arming delay, indicator light timing and buzzer
    /// timing. Any parameter missing or empty in the message keeps the default set below.
    /// </summary>
    class SetReaderPacket : Packet
    {
        internal SetReaderPacket(byte address, Reader reader, Msg react)
        {
            Address = address;

            // время задержки перед постановкой на охрану 
            int time_to_stand_by = 20;
            // время красного цвета индикатора 
            byte red_t1 = 0;
            // время выключения красного сигнала (0-128) 
            byte red_t2 = 0;
            // кол-во циклов красного сигнала
            byte red_cnt = 0;
            // время зеленого цвета индикатора
            byte green_t1 = 1;
            // время выключения зеленого сигнала (0-128) 
            byte green_t2 = 1;
            // кол-во циклов зеленого сигнала
            byte green_cnt = 5;
            // время включения зуммера в режиме быстрого писка 
            byte snd_t1 = 1;
            // время выключения зуммера в режиме быстрого писка 
            byte snd_t2 = 1;
            // кол-во циклов писка зуммера 
            byte snd_cnt = 5;

            // Время задержки перед постановкой на охрану
            if (!string.IsNullOrEmpty(react.GetParam("time_to_stand_by")))
            {
                // Capping at int.MaxValue changes nothing, because any int value already fits.
                time_to_stand_by = Math.Min(react.GetParamAsInt32("time_to_stand_by"), int.MaxValue);
            }
            // Время красного цвета индикатора
            if (!string.IsNullOrEmpty(react.GetParam("red_time_1")))
            {
                red_t1 = react.GetParamAsByte("red_time_1");
            }
            // Время выключения красного сигнала (0-128)
            if (!string.IsNullOrEmpty(react.GetParam("red_time_2")))
            {
                red_t2 = react.GetParamAsByte("red_time_2");
            }
            // Кол-во циклов красного сигнала
            if (!string.IsNullOrEmpty(react.GetParam("red_counter")))
            {
                // Cycle counters are capped at 128, so a requested 200 is sent as 128. The on/off
                // times are sent without a cap.
                red_cnt = (byte)Math.Min(react.GetParamAsByte("red_counter"), 128);
            }
            // Время зеленого цвета индикатора
            if (!string.IsNullOrEmpty(react.GetParam("green_time_1")))
            {
                green_t1 = react.GetParamAsByte("green_time_1");
            }
            // Время выключения зеленого сигнала (0-128)
            if (!string.IsNullOrEmpty(react.GetParam("green_time_2")))
            {
                green_t2 = react.GetParamAsByte("green_time_2");
            }
            // Кол-во циклов зеленого сигнала
            if (!string.IsNullOrEmpty(react.GetParam("green_counter")))
            {
                green_cnt = (byte)Math.Min(react.GetParamAsByte("green_counter"), 128);
            }
            // Время включения зуммера в режиме быстрого писка
            if (!string.IsNullOrEmpty(react.GetParam("beep_time_1")))
            {
                snd_t1 = react.GetParamAsByte("beep_time_1");
            }
            // Время выключения зуммера в режиме быстрого писка
            if (!string.IsNullOrEmpty(react.GetParam("beep_time_2")))
            {
                snd_t2 = react.GetParamAsByte("beep_time_2");
            }
            // Кол-во циклов писка зуммера
            if (!string.IsNullOrEmpty(react.GetParam("beep_counter")))
            {
                snd_cnt = (byte)Math.Min(react.GetParamAsByte("beep_counter"), 128);
            }

            // The four delay bytes go into the packet in the reverse of the order this array holds
            // them.
            var timeToStandBy = ByteUtils.ConvertInt32ToByteArray(time_to_stand_by);

            // Layout: command code, reader number, 4 delay bytes, then three triples. Each triple
            // is sent as off-time, on-time, count, so t2 comes before t1. The reader number is
            // cast to one byte, so a value above 255 would be truncated.
            Command = new byte[] { 0x32, // код команды
                (byte)reader.Number.Value, timeToStandBy[3], timeToStandBy[2], timeToStandBy[1], timeToStandBy[0],
                red_t2, red_t1, red_cnt, // параметры режима REQUEST_TO_EXIT
                green_t2, green_t1, green_cnt, // параметры индикации под бегущей строкой
                snd_t2, snd_t1, snd_cnt // параметры звукового сигнала под бегущей строкой
            };
        }
    }
}
