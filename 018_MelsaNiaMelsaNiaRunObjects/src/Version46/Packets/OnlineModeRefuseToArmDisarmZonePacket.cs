/*
 * Builds the refusal to arm (state 3) or disarm (state 4) a zone, including LED and beeper timing
 * bytes. When refusing to arm, the timings stay 0; when refusing to disarm, they get fixed values.
 * Both are replaced when the request is repeated. _onlineComEnable picks the layout: a 28-byte
 * type 0x11 packet (timings, a mode byte, user id, zone) for the script-fallback modes, or
 * otherwise a 16-byte type 0x10 packet (zone, then timings).
 */
using System;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class OnlineModeRefuseToArmDisarmZonePacket : Packet
    {
        internal OnlineModeRefuseToArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm, Reader reader, bool requestRepeated, User user)
        {
            Address = address;

            byte[] zone = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            byte ledTime = 0, ledMult = 0, beepTime = 0, beepMult = 0, waitTime = 0;
            // For a refused disarm, ledTime is 1 if _redOnAccessDenied is set and 3 otherwise,
            // ledMult is 2 and beepTime is 3; beepMult copies ledMult (2) and waitTime copies
            // beepTime (3).
            if (!toArm)
            {
                ledTime = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3;
                ledMult = 2;
                beepTime = 3;
                beepMult = ledMult;
                waitTime = beepTime;
            }

            // A repeat overrides the values above whether arming or disarming. Below 20, ledMult
            // takes the request time (15 gives 15) and ledTime 1, beepTime 1, beepMult 0, waitTime
            // 0. From 20 up, beepTime is the time divided by 4, so 40 gives 10.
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
                    beepTime = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime")/(ledMult * 2));
                    beepMult = 2;
                    waitTime = 1;
                }
            }

            OnlineMode mode = (OnlineMode) reader.Parameters.GetParamAsInt32("_onlineComEnable");

            byte armDisarmState = toArm ? (byte)0x03 : (byte)0x04;
            byte[] usr;

            // A null user only logs a warning and the id goes out as zero bytes; a non-numeric Id
            // makes Convert.ToInt32 throw.
            if (user == null)
            {
                usr = new byte[4];
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader.ToString());
            }
            else
            {
                usr = ByteUtils.ConvertInt32ToByteArray(Convert.ToInt32(user.Id));
            }

            // The extended layout's mode byte is 2 for a repeated request and 0 otherwise; the
            // type 0x10 layout carries neither mode byte nor user id.
            if (mode == OnlineMode.ServerThenScript || mode == OnlineMode.OperatorThenScript)
                Command = new byte[]
                {
                    0x1F,
                    (byte)0x11, //packet type
                    armDisarmState, // 3 - refuse to arm, 4 - refuse to disarm
                    eventId[0], //id1
                    eventId[1], //id2
                    eventId[2], //id3
                    eventId[3], //id4
                    ledTime,
                    ledMult,
                    beepTime,
                    beepMult,
                    waitTime,
                    0x00,
                    0x00,
                    0x00,
                    //mode
                    (byte)(requestRepeated ? 2 : 0),
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    usr[3],
                    usr[2],
                    usr[1],
                    usr[0],
                    zone[3],
                    zone[2],
                    zone[1],
                    zone[0]
                };
            else
                Command = new byte[]
                {
                    0x1F,
                    (byte)0x10, //packet type
                    armDisarmState, // 3 - refuse to arm, 4 - refuse to disarm
                    eventId[0], //id1
                    eventId[1], //id2
                    eventId[2], //id3
                    eventId[3], //id4
                    zone[3],
                    zone[2],
                    zone[1],
                    zone[0],
                    ledTime,
                    ledMult,
                    beepTime,
                    beepMult,
                    waitTime
                };
        }
    }
}
