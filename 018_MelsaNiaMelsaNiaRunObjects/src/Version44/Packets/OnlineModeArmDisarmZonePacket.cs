/*
 * Builds the command 31 packet that arms (code 1) or disarms (code 2) a zone for a user.
 * ServerThenScript and OperatorThenScript modes get the 28-byte subcode 17 form, which carries
 * access mode, user id and zone. Other modes get subcode 16 with the zone, plus the user id only
 * when arming.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    // Команда выполнить постановку на охрану или снятие с охраны     
    internal class OnlineModeArmDisarmZonePacket : Packet
    {
        internal OnlineModeArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm, Reader reader, User user)
        {
            Address = address;
            
            int userMode = 0;

            // A null user, or an access_mode that does not parse, leaves the access mode at 0.
            if (user != null)
                int.TryParse(user.ExtendedParams["access_mode"], out userMode);

            byte[] accessMode = ByteUtils.ConvertInt32ToByteArray(userMode);
            byte[] zoneNumberAr = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte armDisarmCode = toArm ? (byte) 1 : (byte) 2;

            byte[] userIdAr;
            // A null user is logged and sent as four zero bytes. For other users, Convert.ToInt32
            // throws on a non-numeric Id rather than falling back to 0 as the access packets do.
            if (user == null)
            {
                userIdAr = new byte[4];
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader);
            }
            else
            {
                userIdAr = ByteUtils.ConvertInt32ToByteArray(System.Convert.ToInt32(user.Id));
            }
            
            if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
            {
                // The nine zero bytes keep access mode, user id and zone at the same offsets as
                // the subcode 17 form of the refusal packet.
                Command = new byte[] { 31, 17, armDisarmCode, eventId[0],eventId[1],eventId[2],eventId[3],
                                       0,0,0,0, 0,0,0,0, 0,
                                       accessMode[3],accessMode[2],accessMode[1],accessMode[0],
                                       userIdAr[3],userIdAr[2],userIdAr[1],userIdAr[0],
                                       zoneNumberAr[3],zoneNumberAr[2],zoneNumberAr[1],zoneNumberAr[0]
                                     };
            }
            else
            {
                // Arming gives 15 bytes ending in the user id; disarming stops after the zone, at
                // 11 bytes.
                if (toArm)
                {
                    Command = new byte[] { 31, 16, armDisarmCode, eventId[0], eventId[1], eventId[2], eventId[3],
                                           zoneNumberAr[3], zoneNumberAr[2] ,zoneNumberAr[1], zoneNumberAr[0],
                                           userIdAr[3], userIdAr[2], userIdAr[1], userIdAr[0]                                           
                                         };
                }
                else
                {
                    Command = new byte[] { 31, 16, armDisarmCode, eventId[0], eventId[1], eventId[2], eventId[3],
                                           zoneNumberAr[3], zoneNumberAr[2] ,zoneNumberAr[1], zoneNumberAr[0]                                           
                                         };
                }
            }            
        }    
    }
}
