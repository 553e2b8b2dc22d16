/*
 * Builds the command that arms (state 1) or disarms (state 2) a zone, carrying the event id and
 * the zone number, and the user id and access mode where the layout has room. The reader's
 * _onlineComEnable mode picks the layout. The two script-fallback modes get a 27-byte type 0x11
 * packet with access mode, user id and zone. Any other mode gets a type 0x10 packet: 15 bytes when
 * arming (zone, then user id) or 11 bytes when disarming (zone only).
 */
using System;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class OnlineModeArmDisarmZonePacket : Packet
    {
        internal OnlineModeArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm, Reader reader, User user)
        {
            Address = address;
            int accessMode = 0;

            // Access mode stays 0 without a user or when the stored value is not numeric.
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessMode);
            }

            byte[] gl = ByteUtils.ConvertInt32ToByteArray(accessMode); // На серваке в устройстве access_mode такого типа.
            byte[] zone = ByteUtils.ConvertInt32ToByteArray(zoneNumber);

            OnlineMode mode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");

            byte armDisarmState = toArm ? (byte)0x01 : (byte)0x02;
            byte[] usr;

            // A missing user is logged as a warning and sent as four zero bytes instead of
            // stopping the packet.
            if (user == null)
            {
                usr = new byte[4];
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader.ToString());
            }
            else
            {
                // Unlike int.TryParse, Convert.ToInt32 throws on a non-numeric Id instead of
                // yielding 0.
                usr = ByteUtils.ConvertInt32ToByteArray(Convert.ToInt32(user.Id));
            }

            // In the extended layout, eight zero bytes sit between the event id and the access
            // mode.
            if (mode == OnlineMode.ServerThenScript || mode == OnlineMode.OperatorThenScript)
                Command = new byte[]
                {
                    0x1F,
                    (byte)0x11, //packet type
                    armDisarmState, // 1 - arming, 2 - disarming
                    eventId[0], //id1
                    eventId[1], //id2
                    eventId[2], //id3
                    eventId[3], //id4
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    (byte)0x00,
                    gl[3],
                    gl[2],
                    gl[1],
                    gl[0],
                    //user id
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
                if (toArm)
                    Command = new byte[]
                    {
                        0x1F,
                        (byte)0x10, //packet type
                        armDisarmState, // 01 - arming, 02 - disarming
                        eventId[0], //id1
                        eventId[1], //id2
                        eventId[2], //id3
                        eventId[3], //id4
                        zone[3],
                        zone[2],
                        zone[1],
                        zone[0],
                        //user id
                        usr[3],
                        usr[2],
                        usr[1],
                        usr[0]
                    };
                else
                    Command = new byte[]
                    {
                        0x1F,
                        (byte)0x10, //packet type
                        armDisarmState, // 1 - arming, 2 - disarming
                        eventId[0], //id1
                        eventId[1], //id2
                        eventId[2], //id3
                        eventId[3], //id4
                        zone[3],
                        zone[2],
                        zone[1],
                        zone[0]
                    };
        }
    }
}
