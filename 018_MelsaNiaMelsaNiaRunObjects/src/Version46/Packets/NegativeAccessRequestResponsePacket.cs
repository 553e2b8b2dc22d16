/*
 * Builds the reply sent to a controller when an access request is refused. The reply holds the
 * packet type, the event id, a byte from the reader's _output parameter, the reader number, five
 * LED/beeper timing bytes, a logged event number, extra data, the user's access mode and the user
 * id. Timings start from reader parameters and are recomputed for a repeated request. Non-empty
 * react parameters then override them, and the blink test below can zero all five.
 */
using System;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class NegativeAccessRequestResponsePacket : Packet
    {
        internal NegativeAccessRequestResponsePacket(byte address, byte[] eventId, Reader reader, bool DoorWasCracked, Msg react, bool requestRepeated, User user, UInt32 additionalData = 0, int eventToLog = 192)
        {
            Address = address;
            int accessMode = 0;
            int userId = 0;

            // With no user, access mode and user id stay 0; int.TryParse also leaves 0 when the
            // text is not a number, rather than throwing.
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessMode);
                int.TryParse(user.Id, out userId);
            }

            byte[] gl = ByteUtils.ConvertInt32ToByteArray(accessMode); // На серваке в устройстве access_mode такого типа.
            byte[] usr = ByteUtils.ConvertInt32ToByteArray(userId);
            byte[] ad = ByteUtils.ConvertUint32ToByteArray(additionalData);
            // Only elements 1 and 0 of this array go into the packet, so just two of its four
            // bytes are sent.
            byte[] eventNum = ByteUtils.ConvertInt32ToByteArray(eventToLog);

            // Blinking is suppressed when an alarm is active, or when the door was cracked and
            // either the cracked state is still active or _cancelAlarmsIfPossible is off; then all
            // five timing bytes go out as 0. Example: no alarm and DoorWasCracked false gives
            // toBlink true.
            bool toBlink = reader.IsAlarmActive() || (DoorWasCracked && (reader.IsDoorCrackedActive() || !reader.Parameters.GetParamAsBool("_cancelAlarmsIfPossible"))) ? false : true;

            byte ledColor = reader.Parameters.GetParamAsByte("_output");
            byte ledTime = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3;
            byte ledMult = 2;
            byte beepTime = 3;
            byte beepMult = 2;
            byte waitTime = 3;

            // Below 20, a repeated request gives ledTime 1, ledMult equal to the request time (15
            // gives 15), beepTime 1, beepMult 0 and waitTime 0. From 20 up, beepTime is the time
            // divided by 4 (ledMult 2 times 2), so 40 gives 10; the byte cast wraps results above
            // 255.
            if (requestRepeated)
            {
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledTime = 1;
                    ledMult = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    beepTime = 1;
                    beepMult = 0;
                    waitTime = 0;
                }
                else
                {
                    ledTime = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3;
                    ledMult = 2;
                    beepTime = (byte) (reader.Parameters.GetParamAsInt32("_onlineComReqTime")/(ledMult*2));
                    beepMult = 2;
                    waitTime = 1;
                }
            }

            // react may be null; each non-empty react parameter replaces one of the five timing
            // bytes, and an absent or empty one keeps the value chosen above.
            if (react != null)
            {
                if (!String.IsNullOrEmpty(react.GetParam("led_color")))
                    ledTime = react.GetParamAsByte("led_color");
                if (!String.IsNullOrEmpty(react.GetParam("led_time")))
                    ledMult = react.GetParamAsByte("led_time");
                if (!String.IsNullOrEmpty(react.GetParam("led_multiplication")))
                    beepTime = react.GetParamAsByte("led_multiplication");
                if (!String.IsNullOrEmpty(react.GetParam("beeper_time")))
                    beepMult = react.GetParamAsByte("beeper_time");
                if (!String.IsNullOrEmpty(react.GetParam("beeper_multiplication")))
                    waitTime = react.GetParamAsByte("beeper_multiplication");
            }

            OnlineMode mode = (OnlineMode) reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // Both script-fallback modes select packet type 0x07; any other _onlineComEnable value
            // gives 0x02.
            byte packetType = (mode == OnlineMode.ServerThenScript || mode == OnlineMode.OperatorThenScript) ? (byte)0x07 : (byte)0x02;

            // eventId needs at least four elements; multi-byte fields are written from array index
            // 3 down to 0.
            Command = new byte[]
            {
                0x1F,
                packetType,
                eventId[0], //id1
                eventId[1], //id2
                eventId[2], //id3
                eventId[3], //id4
                ledColor,
                0x00,
                (byte)reader.Number.Value,
                toBlink ? ledTime : (byte)0x00,
                toBlink ? ledMult : (byte)0x00,
                toBlink ? beepTime : (byte)0x00,
                toBlink ? beepMult : (byte)0x00,
                toBlink ? waitTime : (byte)0x00,
                0x10,
                0x00,
                0x00,
                0x00,
                0x00,
                eventNum[1],
                eventNum[0],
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
