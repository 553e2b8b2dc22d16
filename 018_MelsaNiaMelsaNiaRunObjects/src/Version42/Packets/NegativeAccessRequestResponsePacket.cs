/*
 * Builds the 28-byte 0x1F reply that denies an access request at a reader. Indication defaults
 * come from reader parameters. They are replaced when the request is repeated, and then any
 * non-empty react field overrides its own byte. The command type byte follows the reader's online
 * mode, and the LED and beeper bytes are sent as zero unless withAlarm holds.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address,
                                        byte[] eventId,
                                        Reader reader,
                                        byte b23,
                                        byte b24,
                                        byte b25,
                                        byte b26,
                                        bool DoorWasCracked,
                                        Msg react, bool requestRepeated)
        {
            Address = address;
            // withAlarm is true only when no alarm is active and, if the door was cracked,
            // door-cracked is inactive and _cancelAlarmsIfPossible is true. Example: cracked door,
            // no alarms, door-cracked inactive and the parameter true gives true; with the
            // parameter false, the result is false.
            var withAlarm = !(reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))));
            var output = reader.Parameters.GetParamAsByte("_output");

            // rLEDColor:
            // 0 - none, 1 - red, 2 - green, 3 - orange
            var rLEDColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3;
            // The default denial pattern is LED time 2 with multiplier 3, and the same values for
            // the beeper.
            byte rLEDTime = 2;
            byte rLEDMupl = 3;
            byte rBeepTime = 2;
            byte rBeepMupl = 3;
            if (requestRepeated)
            {
                // With a repeated request and _onlineComReqTime under 20, the LED gives one
                // colour-1 pulse lasting that time, and the beeper is silenced.
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    rLEDColor = 1;
                    rLEDTime = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    rLEDMupl = 1;
                    rBeepTime = 0;
                    rBeepMupl = 0;
                }
                else
                {
                    rLEDColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3;
                    rLEDTime = 2;
                    // The blink count comes from the request time in steps of 2: _onlineComReqTime
                    // 40 gives 40 / (2 * 2) = 10.
                    rLEDMupl = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (rLEDTime * 2));
                    rBeepTime = 2;
                    rBeepMupl = 1;
                }
            }

            // Each react field replaces its byte only when present and non-empty, so any subset
            // can be changed. These overrides run after the repeated-request branch and win over
            // it.
            if (react != null)
            {
                if (!String.IsNullOrEmpty(react.GetParam("led_color")))
                    rLEDColor = react.GetParamAsByte("led_color");
                if (!String.IsNullOrEmpty(react.GetParam("led_time")))
                    rLEDTime = react.GetParamAsByte("led_time");
                if (!String.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    rLEDMupl = react.GetParamAsByte("led_multiplication");

                if (!String.IsNullOrEmpty(react.GetParam("beeper_time")))
                    rBeepTime = react.GetParamAsByte("beeper_time");
                if (!String.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    rBeepMupl = react.GetParamAsByte("beeper_multiplication");
            }
            
            var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // Uses type 0x07 in ServerThenScript or OperatorThenScript mode and 0x02 in every
            // other mode.
            var commandType = (byte)((onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript) ? 0x07 : 0x02);

            // The layout is fixed by position. The indication bytes at offsets 9 to 13 become zero
            // when withAlarm is false, the b23 to b26 arguments land at offsets 20 to 23, and the
            // last four bytes stay zero.
            Command = new byte[]
            {
                0x1F, //Команда
                commandType, //Тип команды (17)
                eventId[0], eventId[1], eventId[2], eventId[3], //Код события
                output, //Выходы
                0, //Время срабатывания (с опр. Моментов)
                (byte)reader.Number.Value, //Считыватели
                withAlarm ? rLEDColor : (byte)0, //Индикация CD
                withAlarm ? rLEDTime : (byte)0,
                withAlarm ? rLEDMupl : (byte)0,
                withAlarm ? rBeepTime : (byte)0, //Звук
                withAlarm ? rBeepMupl : (byte)0,
                16, //Предысторий + 10
                0, //Сценарии
                0,
                0,
                0,
                192, //Действие
                b23,
                b24,
                b25,
                b26,
                0, //User ID
                0,
                0,
                0
            };
        }
    }
}
