/*
 * Builds the command that answers a zone arm or disarm request, using answer code 1 for arm and 2
 * for disarm, followed by the four event id bytes. The layout depends on the reader's online mode.
 * The two script-fallback modes get a long frame with zeroed LED and beeper fields plus access
 * mode, user id and zone number. Any other mode gets a short frame with the zone number and, only
 * when arming, the user id.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.UsersStorage;
    using System;

    internal class OnlineModeArmDisarmZonePacket : Packet
    {
        internal OnlineModeArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm,
                                               Reader reader, User user)
        {
            Address = address;

            // The access mode stays 0 when no user is given or when its text does not parse.
            int accessModeId = 0;
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessModeId);
            }
            var accessModeIdByteArray = ByteUtils.ConvertInt32ToByteArray(accessModeId);
            // The zone number is split into four bytes and sent from index 3 down to 0 in every
            // layout.
            var zoneNumberByteArray = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte answerCode = toArm ? (byte)1 : (byte)2;
            // A missing user is logged and leaves the user id as four zero bytes instead of
            // stopping the packet. A non-numeric user Id makes Convert.ToInt32 throw, unlike the
            // TryParse used for the access mode.
            var userIdByteArray = new byte[4];
            if (user == null)
            {
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader.ToString());
            } else {
            userIdByteArray = ByteUtils.ConvertInt32ToByteArray(Convert.ToInt32(user.Id));
            }
            // Sub-code 0x11 marks the long frame used for the script-fallback modes, and all other
            // modes use 0x10.
            if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
            {
                Command = new byte[]
                          {
                              0x1F,
                              0x11,    // CheckH-0109/2013 from 27/12/2013
                              answerCode, eventId[0], eventId[1], eventId[2], eventId[3],
                              0x00,    // LED_COLOR,
                              0x00,    // LED_TIME,
                              0x00,    // LED_MULTIPLICATION,
                              0x00,    // BEEPER_TIME,
                              0x00,    // BEEPER_MULTIPLICATION,
                              0x00,    // ACCESS_FLAGS,
                              0x00,
                              0x00,
                              0x00,
                              
                              accessModeIdByteArray[3],
                              accessModeIdByteArray[2],
                              accessModeIdByteArray[1],
                              accessModeIdByteArray[0],
                              
                              userIdByteArray[3],
                              userIdByteArray[2],
                              userIdByteArray[1],
                              userIdByteArray[0],
                              
                              zoneNumberByteArray[3],
                              zoneNumberByteArray[2],
                              zoneNumberByteArray[1],
                              zoneNumberByteArray[0]
                          };
            } else {
                // The arm frame appends the user id after the zone number, while the disarm frame
                // below ends at the zone number.
                if (toArm) {
                    Command = new byte[]
                              {
                                  0x1F,
                                  0x10,   // CheckH-0109/2013 from 27/12/2013
                                  answerCode, eventId[0], eventId[1], eventId[2], eventId[3],
                                  zoneNumberByteArray[3],
                                  zoneNumberByteArray[2],
                                  zoneNumberByteArray[1],
                                  zoneNumberByteArray[0],
                                  userIdByteArray[3],
                                  userIdByteArray[2],
                                  userIdByteArray[1],
                                  userIdByteArray[0]
                              };
                } else {
                    Command = new byte[]
                              {
                                  0x1F,
                                  0x10,   // CheckH-0109/2013 from 27/12/2013
                                  answerCode, eventId[0], eventId[1], eventId[2], eventId[3],
                                  zoneNumberByteArray[3],
                                  zoneNumberByteArray[2],
                                  zoneNumberByteArray[1],
                                  zoneNumberByteArray[0]
                              };
                }
            }
        }
    }
}
