/*
 * Builds the command that refuses a zone arm or disarm request, using answer code 3 for a refused
 * arm and 4 for a refused disarm. LED and beeper values start at zero for a refused arm and at a
 * fixed denial pattern for a refused disarm. A repeated request replaces both with a countdown
 * pattern. The frame layout follows the reader's online mode as the arm and disarm answer does,
 * but here the LED and beeper values are sent in both layouts.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
	using MelsaNia.MelsaNiaRun.Packets;
	using MelsaNia.MelsaNiaRun.UsersStorage;
	using System;

	internal class OnlineModeRefuseToArmDisarmZonePacket : Packet
	{
		internal OnlineModeRefuseToArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm,
			Reader reader, bool requestRepeated, User user)
		{
			Address = address;
            var zoneNumberByteArray = ByteUtils.ConvertInt32ToByteArray(zoneNumber);


            byte ledColor = 0; 
            byte ledTime = 0;
            byte ledMultiplication = 0;
            byte beeperTime = 0;
            byte beeperMultiplication = 0;
            // For a refused disarm, the LED shows color 1 or 3 depending on _redOnAccessDenied,
            // for 2 time units, 3 times, and the beeper copies those two numbers.
            if (!toArm)
            {
                ledColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)1 : (byte)3; // CheckH-0112/2013
                ledTime = 2;
                ledMultiplication = 3;
                beeperTime = ledTime;
                beeperMultiplication = ledMultiplication;
            }

            // A repeated request overrides the values above. Below 20 units of _onlineComReqTime
            // the LED lights once for that long with no beep; otherwise it blinks with time 2 and
            // a count of _onlineComReqTime / 4, so 40 gives 10.
            if (requestRepeated)
            {
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledColor = (byte)1;
                    ledTime = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    ledMultiplication = 1;
                    beeperTime = 0;
                    beeperMultiplication = 0;
                }
                else
                {
                    ledColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)2 : (byte)3; // CheckH-0112/2013
                    ledTime = (byte)2;
                    ledMultiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (ledTime * 2));
                    beeperTime = (byte)2;
                    beeperMultiplication = (byte)1;
                }
            }

            OnlineMode onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte answerCode = toArm ? (byte)3 : (byte)4;
            // Without a user, only a warning is logged and the user id is sent as zeros.
            var userIdByteArray = new byte[4];
            if (user == null)
            {
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader.ToString());
            }
            else
            {
                userIdByteArray = ByteUtils.ConvertInt32ToByteArray(Convert.ToInt32(user.Id));
            }
            if (onlineMode == OnlineMode.ServerThenScript || onlineMode == OnlineMode.OperatorThenScript)
			{
                // In this layout ACCESS_FLAGS is 2 for a repeated request and 0 otherwise, and the
                // access mode field is always four zero bytes.
                Command = new byte[]
                              {
                                  0x1F, 
                                  0x11,    // CheckH-0109/2013 from 27/12/2013	
                                  answerCode, eventId[0], eventId[1], eventId[2], eventId[3],
                                  ledColor, ledTime, ledMultiplication, beeperTime, beeperMultiplication,
                                  0x00, 0x00, 0x00,
                                  requestRepeated ? (byte)2 : (byte)0, // ACCESS_FLAGS
                                  
                                  0x00, 0x00, 0x00, 0x00, //accessModeId
                                  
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
			    // The short layout puts the zone number before the LED and beeper bytes and
			    // carries no user id.
			    Command = new byte[]
                              {
                                  0x1F, 
                                  0x10,    // CheckH-0109/2013 from 27/12/2013	
                                  answerCode, eventId[0], eventId[1], eventId[2], eventId[3],
                                  zoneNumberByteArray[3],
                                  zoneNumberByteArray[2],
                                  zoneNumberByteArray[1],
                                  zoneNumberByteArray[0],
                                  ledColor, ledTime, ledMultiplication, beeperTime, beeperMultiplication // CheckH-0112/2013 29/12/2013 Discuss re-fusion parameters of notifications of LEDs and speakers
                              };
            }
        }
	}
}
