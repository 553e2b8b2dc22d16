/*
 * Builds the command 31 packet that refuses an arm (code 3) or disarm (code 4) request for a zone,
 * with LED and beeper settings for the reader. ServerThenScript and OperatorThenScript modes get
 * the 28-byte subcode 17 form, which carries indication, a repeat flag, user id and zone. Other
 * modes get the 16-byte subcode 16 form, which carries only the zone and indication.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class OnlineModeRefuseToArmDisarmZonePacket : Packet
    {
        internal OnlineModeRefuseToArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm, Reader reader, bool requestRepeated, User user)
        {            
            Address = address;
            
            byte[] zoneNumberAr = ByteUtils.ConvertInt32ToByteArray(zoneNumber);
            
            // All indication stays 0 for a refused arm request that is not a repeat; only a
            // refused disarm gets the default denial signal.
            byte ledColor = 0;
            byte ledTime = 0;
            byte ledMultiplication = 0;
            byte beeperTime = 0;
            byte beeperMultiplication = 0;
            

            if (!toArm)
            {
                // Color is 1 if _redOnAccessDenied is set, else 3. Time 2 and multiplication 3 are
                // copied to the beeper.
                ledColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3;
                ledTime = 2;
                ledMultiplication = 3;
                beeperTime = ledTime;
                beeperMultiplication = ledMultiplication;
            }
                        
            
            // если это повторный запрос на доступ, не стоит указывать слишком частую период повторения светодиодной индикации            
            if (requestRepeated)
            {
                // Repeat pacing overrides the values above for both arm and disarm. Below 20, the
                // period becomes one LED pulse of color 1 with no beeper. Otherwise pulses of time
                // 2 fill it: for example, 40 gives 40 / 4 = 10.
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledColor = 1;                                        
                    ledTime = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    ledMultiplication = 1;                    
                    beeperTime = 0;
                    beeperMultiplication = 0;
                }
                else
                {
                    ledColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3;
                    ledTime = 2;
                    ledMultiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (ledTime * 2));
                    beeperTime = 2;
                    beeperMultiplication = 1;
                }                                
            }
            

            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte armDisarmCode = toArm ? (byte)3 : (byte)4;

            byte[] userIdAr;
            // The user id appears only in the subcode 17 form, but the null-user warning is logged
            // in every mode.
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
                // The byte after the two zeros is 2 for a repeated request and 0 otherwise. The
                // four zeros after it occupy the access-mode slot of the arm packet.
                Command = new byte[] { 31, 17, armDisarmCode, eventId[0],eventId[1],eventId[2],eventId[3],
                                       ledColor, ledTime, ledMultiplication, beeperTime, beeperMultiplication,
                                       0 /*пользовательская реакция выключена*/,0,0, (byte)(requestRepeated ? 2 : 0),
                                       0,0,0,0,
                                       userIdAr[3],userIdAr[2],userIdAr[1],userIdAr[0],
                                       zoneNumberAr[3],zoneNumberAr[2],zoneNumberAr[1],zoneNumberAr[0]
                                     };
            }
            else
            {
                Command = new byte[] { 31, 16, armDisarmCode, eventId[0],eventId[1],eventId[2],eventId[3],
                                       zoneNumberAr[3],zoneNumberAr[2],zoneNumberAr[1],zoneNumberAr[0],
                                       ledColor, ledTime, ledMultiplication, beeperTime, beeperMultiplication
                                     };
            }
        }    
    }
}
