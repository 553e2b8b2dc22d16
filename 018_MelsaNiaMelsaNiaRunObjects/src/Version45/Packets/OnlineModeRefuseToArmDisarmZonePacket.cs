/*
 * Builds the reply that refuses arming or disarming a zone, pairing an LED and beeper pattern with
 * the zone and event id. A refused disarm starts from a denial pattern and a refused arm from all
 * zeros. A repeated request replaces either one with a waiting pattern derived from
 * _onlineComReqTime. The reader's online mode then picks a 28-byte 0x11 layout with the user id
 * and a repeat flag, or a 16-byte 0x10 layout without the user. Codes 0x03 and 0x04 mark refused
 * arm and disarm, beside 0x01 and 0x02 in the allowing packet.
 */
using MelsaNia.MelsaNiaRun.Objects.Version45.Extensions;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class OnlineModeRefuseToArmDisarmZonePacket : MelsaNiaRun.Packets.Packet
    {
        internal OnlineModeRefuseToArmDisarmZonePacket(byte address, byte[] eventId, int zoneNumber, bool toArm, Reader reader, bool requestRepeated, UsersStorage.User user)
        {
            Address = address;

            byte[] zoneNumberBytes = ByteUtils.ConvertInt32ToByteArray(zoneNumber);

            byte ledColor = 0x00;
            byte ledTimeSeconds = 0x00;
            byte ledMultiplication = 0x00;
            byte beeperTimeSeconds = 0x00;
            byte beeperMultiplication = 0x00;
            // Only a refused disarm gets the default pattern; a refused arm keeps every signal
            // byte at zero unless the request is repeated.
            if (!toArm)
            {
                ledColor = reader.Parameters.GetParamAsBool("_redOnAccessDenied") ? (byte)0x01 : (byte)0x03; // 1.Red,2.Yelow,3.Green
                ledTimeSeconds = 0x02;
                ledMultiplication = 0x03;
                beeperTimeSeconds = 0x02;
                beeperMultiplication = 0x03;
            }
            if (requestRepeated)
            {
                // This follows the same rule as the access denial reply: below 20 there is one LED
                // period covering the whole wait and no beep, e.g. 15 gives led_time 15 with
                // multiplication 1.
                if (reader.Parameters.GetParamAsInt32("_onlineComReqTime") < 20)
                {
                    ledColor = 0x01;
                    ledTimeSeconds = (byte)reader.Parameters.GetParamAsInt32("_onlineComReqTime");
                    ledMultiplication = 0x01;
                    beeperTimeSeconds = 0x00;
                    beeperMultiplication = 0x00;
                }
                else
                {
                    ledColor = reader.Parameters.GetParamAsBool("_greenBlinkingWaitingPin") ? (byte)0x02 : (byte)0x03;
                    ledTimeSeconds = 0x02; //according to instructions on v4 Brigadier, maximum led_time should be less or equal than 255
                    // From 20 up, the multiplication is the wait divided by 4 with integer
                    // division, e.g. 40 gives 10 and 42 also gives 10.
                    ledMultiplication = (byte)(reader.Parameters.GetParamAsInt32("_onlineComReqTime") / (ledTimeSeconds * 2));
                    beeperTimeSeconds = 0x02;
                    beeperMultiplication = 0x01;
                }
            }

            OnlineMode readerOnlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
            byte toArmCommand = toArm ? (byte)0x03 : (byte)0x04; // For answer 0x20 (ok)
            byte[] userIdBytes;
            // A null user sends four zero bytes as the id and logs a warning instead of failing.
            if (user == null)
            {
                userIdBytes = new byte[4];
                Program.Log.WarnFormat("Strange situation. User should not be null. Reader: {0}", reader.ToString());
            }
            else
            {
                userIdBytes = ByteUtils.ConvertInt32ToByteArray(System.Convert.ToInt32(user.Id));
            }
            if (readerOnlineMode == OnlineMode.ServerThenScript || readerOnlineMode == OnlineMode.OperatorThenScript)
            {
                // The script layout leaves bytes 17 to 20 zero, where the allowing packet carries
                // the access mode. Byte 16 is 0x02 for a repeated request, otherwise 0.
                Command = new byte[] { 0x1F, 0x11, toArmCommand, eventId[0], eventId[1], eventId[2], eventId[3], // 0x11: armAllowed
                                            ledColor, ledTimeSeconds, ledMultiplication, beeperTimeSeconds, beeperMultiplication,
                                            0x00, 0x00, 0x00,
                                            ( requestRepeated)?(byte)0x02:(byte)0x00,
                                            0x00, 0x00, 0x00, 0x00,
                                            userIdBytes[3], userIdBytes[2], userIdBytes[1], userIdBytes[0], // 21-24 EmployeeId
                                            zoneNumberBytes[3], zoneNumberBytes[2], zoneNumberBytes[1], zoneNumberBytes[0] };
            }
            else
            {
                // Here the zone comes before the five signal bytes and no user id is sent, which
                // gives 16 bytes in all.
                Command = new byte[] { 0x1F, 0x10, toArmCommand, eventId[0], eventId[1], eventId[2], eventId[3], // 0x10: armRefused
                                            zoneNumberBytes[3], zoneNumberBytes[2], zoneNumberBytes[1], zoneNumberBytes[0],
                                            ledColor, ledTimeSeconds, ledMultiplication, beeperTimeSeconds, beeperMultiplication };
            }
        }
    }
}
