/*
 * Builds the replies to an online arm or disarm zone request: one class accepts it and the other
 * refuses it. Both choose a layout from the reader's _onlineComEnable mode. Subcommand 0x11 is
 * used for ServerThenScript and OperatorThenScript and carries no zone number. Subcommand 0x10 is
 * used otherwise and carries the zone as four bytes in reverse of ConvertInt32ToByteArray's order.
 * The action byte encodes both the outcome and toArm.
 */
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class OnlineModeArmDisarmZonePacket : Packet
    {
        internal OnlineModeArmDisarmZonePacket(byte address,
                                        byte[] eventId,
                                        int zoneNumber,
                                        bool toArm,
                                        Reader reader,
                                        User user)
        {
            Address = address;
            int access_mode = 0;
            // access_mode stays 0 when there is no user or the extended parameter does not parse
            // as an integer, because TryParse writes 0 on failure.
            if (user != null)
            {
                Int32.TryParse(user.ExtendedParams["access_mode"], out access_mode);
            }

            var access_mode_bytes = ByteUtils.ConvertInt32ToByteArray(access_mode);
            var zoneBytes = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            // The action is 1 when toArm is true and 2 otherwise; the refusal class uses 3 and 4
            // for the same pair.
            var action = toArm ? (byte)1 : (byte)2;

            if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
            {
                // This 20-byte form puts nine zero bytes after the event id, then access_mode in
                // reversed byte order; the zone number is not sent.
                Command = new byte[]
                {
                    0x1F,
                    0x11,
                    action,
                    eventId[0], eventId[1], eventId[2], eventId[3],
                    0, 0, 0, 0, 0, 0, 0, 0, 0,
                    access_mode_bytes[3],
                    access_mode_bytes[2],
                    access_mode_bytes[1],
                    access_mode_bytes[0]
                };
                return;
            }

            // This 11-byte form sends the zone in the same reversed byte order and omits
            // access_mode.
            Command = new byte[]
            {
                0x1F,
                0x10,
                action,
                eventId[0], eventId[1], eventId[2], eventId[3],
                zoneBytes[3], zoneBytes[2], zoneBytes[1], zoneBytes[0]
            };
        }
    }

    class OnlineModeRefuseToArmDisarmZonePacket : Packet
    {
        internal OnlineModeRefuseToArmDisarmZonePacket(byte address,
                                        byte[] eventId,
                                        int zoneNumber,
                                        bool toArm,
                                        Reader reader,
                                        bool requestRepeated)
        {
            Address = address;
            var zoneBytes = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            // All indication bytes start at zero, so an arm refusal that is not repeated sends no
            // LED or beeper pattern.
            byte rLEDColor = 0;
            byte rLEDTime = 0;
            byte rLEDMupl = 0;
            byte rBeepTime = 0;
            byte rBeepMupl = 0;
            // A refusal with toArm false gets colour 1 or 3, chosen by _redOnAccessDenied, with
            // the LED and beeper both at time 2 and multiplier 3.
            if (!toArm)
            {
                rLEDColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3;
                rLEDTime = 2;
                rLEDMupl = 3;
                rBeepTime = rLEDTime;
                rBeepMupl = rLEDMupl;
            }

            // A repeated request replaces the pattern whatever toArm is. _onlineComReqTime 40
            // gives multiplier 40 / 4 = 10, while a value under 20 becomes one LED pulse of that
            // length with no beep.
            if (requestRepeated)
            {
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
                    rLEDMupl = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (rLEDTime * 2));
                    rBeepTime = 2;
                    rBeepMupl = 1;
                }
            }

            var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            var action = toArm ? (byte)3 : (byte)4;

            if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
            {
                // This 20-byte form puts the five indication bytes after the event id, then seven
                // zeros, then a last byte of 2 for a repeated request and 0 otherwise.
                Command = new byte[]
                {
                    0x1F,
                    0x11,
                    action,
                    eventId[0], eventId[1], eventId[2], eventId[3],
                    rLEDColor,
                    rLEDTime,
                    rLEDMupl,
                    rBeepTime,
                    rBeepMupl,
                    0, 0, 0, 0, 0, 0, 0,
                    requestRepeated ? (byte)2 : (byte)0
                };
                return;
            }

            // This 16-byte form puts the zone in reversed byte order, then the five indication
            // bytes; the repeat flag is not sent.
            Command = new byte[]
            {
                0x1F,
                0x10,
                action,
                eventId[0], eventId[1], eventId[2], eventId[3],
                zoneBytes[3], zoneBytes[2], zoneBytes[1], zoneBytes[0],
                rLEDColor,
                rLEDTime,
                rLEDMupl,
                rBeepTime,
                rBeepMupl
            };
        }
    }
}
