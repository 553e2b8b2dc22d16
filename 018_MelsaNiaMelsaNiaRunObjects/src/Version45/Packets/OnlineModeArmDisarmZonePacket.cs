/*
 * Builds the reply that allows a zone to be armed or disarmed after an online request; byte three
 * is 0x01 to arm and 0x02 to disarm. The reader's online mode picks one of two layouts. The
 * ...ThenScript modes get a 28-byte 0x11 command with padding, the access mode, the user id and
 * the zone. Other modes get a 0x10 command with the zone and, only when arming, the user id.
 */
using MelsaNia.MelsaNiaRun.Objects.Version45.Extensions;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class OnlineModeArmDisarmZonePacket : MelsaNiaRun.Packets.Packet
    {
        internal OnlineModeArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm, Reader reader, UsersStorage.User user)
        {
            Address = address;

            int accessMode = 0;
            // A null user, or a non-numeric access_mode, leaves the access mode at zero.
            if (user != null)
            {
                int.TryParse(user.ExtendedParams["access_mode"], out accessMode);
            }
            byte[] accessModeBytes = ByteUtils.ConvertInt32ToByteArray(accessMode);

            byte[] zoneNumberBytes = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            OnlineMode readerOnlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte toArmCommand = toArm ? (byte)0x01 : (byte)0x02; // For answer 0x20 (ok)
            byte[] userIdBytes;
            // A null user does not fail the packet: four zero bytes stand in for the id and a
            // warning is logged.
            if (user == null)
            {
                userIdBytes = new byte[4];
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader.ToString());
            }
            else
            {
                // Convert.ToInt32 throws FormatException on a non-numeric Id, unlike the TryParse
                // used for the access mode; a null Id gives 0.
                userIdBytes = ByteUtils.ConvertInt32ToByteArray(System.Convert.ToInt32(user.Id));
            }
            if (readerOnlineMode == OnlineMode.ServerThenScript || readerOnlineMode == OnlineMode.OperatorThenScript)
            {
                Command = new byte[] { 0x1F, 0x11, toArmCommand, eventId[0], eventId[1], eventId[2], eventId[3], // 0x11: armAllowed
                                        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, // 9 bytes to fill until 16 bytes will be gotten
                                        accessModeBytes[3], accessModeBytes[2], accessModeBytes[1], accessModeBytes[0], // 17-20 Entry/Exit
                                        userIdBytes[3], userIdBytes[2], userIdBytes[1], userIdBytes[0], // 21-24 EmployeeId
                                        zoneNumberBytes[3], zoneNumberBytes[2], zoneNumberBytes[1], zoneNumberBytes[0] };
            }
            else
            {
                // Outside the script modes, arming sends 15 bytes that include the user id, while
                // disarming sends 11 bytes without it.
                if (toArm)
                {
                    Command = new byte[] { 0x1F, 0x10, toArmCommand, eventId[0], eventId[1], eventId[2], eventId[3],
                                            zoneNumberBytes[3], zoneNumberBytes[2], zoneNumberBytes[1], zoneNumberBytes[0],
                                        userIdBytes[3], userIdBytes[2], userIdBytes[1], userIdBytes[0] };
                }
                else
                {
                    Command = new byte[] { 0x1F, 0x10, toArmCommand, eventId[0], eventId[1], eventId[2], eventId[3],
                                             zoneNumberBytes[3], zoneNumberBytes[2], zoneNumberBytes[1], zoneNumberBytes[0] };
                }
            }
        }
    }
}
