/*
 * Builds the text of an access QR code from card, pass, time and door settings. Inputs are checked
 * in turn, and the first failure returns a one-element array holding a localized error message. On
 * success it returns two elements. The first is the QR prefix: user data, '|', the eight-digit hex
 * card number, the block count, a remainder code and the user key. The second is the hex payload:
 * a header, 24 characters of start and end time, then a tail that depends on the open type.
 */
using System;
using System.Collections.Generic;

namespace tortavio.run.Utility
{
    public static class EncryptedStringCreator
    {
        public static string[] MakeEncryptedString(string userData, string userKey, string qrCodeCardNo, bool unencrypted, bool timeLimit, int passes, DoorOpenType openType, int delayTime, DateTime startTime, DateTime endTime, int numberOfRooms, string projectNo, Dictionary<string, bool> rooms, Dictionary<string, bool> macs) 
        {
            string[] fields = new string[6];
            string[] subFields = new string[10];
            fields[0] = userData;

            // Non-numeric, out-of-range or negative text is rejected here; a negative number would
            // format as eight hex digits in two's complement, so the length check below cannot
            // reject it.
            int tempCardNo;
            if (!int.TryParse(qrCodeCardNo, out tempCardNo) || tempCardNo < 0)
                return new[] { Properties.Resources.IncorrectQrNumber };
            // X8 pads to eight uppercase hex digits, so 1234 becomes 000004D2.
            fields[1] = String.Format("{0:X8}", tempCardNo); 

            if (fields[1].Length != 8)
                return new[] { Properties.Resources.IncorrectQrNumber };

            int allUnencrypted = 0;
            if (unencrypted == true)
                allUnencrypted = 1;

            if (timeLimit == true)
                subFields[0] = "01";
            else
                subFields[0] = "00";

            // Passes must fit in one byte so that X2 gives exactly two digits; for example, 255
            // becomes FF.
            if ((passes < 0) || (passes > 255))
                return new[] { Properties.Resources.WrongPasses };
            subFields[1] = String.Format("{0:X2}", passes);

            subFields[2] = ((int)openType).ToString("d2");

            int allOpenType = (int)openType;

            // Delay must fit in 16 bits so that X4 gives four digits; for example, 300 becomes
            // 012C.
            if ((delayTime < 0) || (delayTime > 65535))
                return new[] { Properties.Resources.WrongDelayTime };
            subFields[3] = String.Format("{0:X4}", delayTime);
            subFields[4] = "300000";

            // Header order is the time-limit flag, passes, the open type in decimal, the delay,
            // then the fixed 300000 literal. With a one- or two-digit open type the header is 16
            // characters.
            fields[3] = subFields[0] + subFields[1] + subFields[2] + subFields[3] + subFields[4];

            String tempStart_Time;
            String tempEnd_Time;

            String tempYear;
            String tempMonth;
            String tempDay;
            String tempHour;
            String tempMinute;
            String tempSecond;

            tempYear = String.Format("{0:D4}", startTime.Year);
            tempMonth = String.Format("{0:D2}", startTime.Month);
            tempDay = String.Format("{0:D2}", startTime.Day);
            tempHour = String.Format("{0:D2}", startTime.Hour);
            tempMinute = String.Format("{0:D2}", startTime.Minute);
            tempSecond = String.Format("{0:D2}", startTime.Second);
            tempStart_Time = tempYear + tempMonth + tempDay + tempHour + tempMinute + tempSecond;

            tempYear = String.Format("{0:D4}", endTime.Year);
            tempMonth = String.Format("{0:D2}", endTime.Month);
            tempDay = String.Format("{0:D2}", endTime.Day);
            tempHour = String.Format("{0:D2}", endTime.Hour);
            tempMinute = String.Format("{0:D2}", endTime.Minute);
            tempSecond = String.Format("{0:D2}", endTime.Second);
            tempEnd_Time = tempYear + tempMonth + tempDay + tempHour + tempMinute + tempSecond;

            // Each time was built as yyyyMMddHHmmss (14 digits). Dropping the century leaves
            // yyMMddHHmmss, so fields[4] is 24 characters with start before end. Nothing checks
            // that start precedes end.
            tempStart_Time = tempStart_Time.Remove(0, 2);
            tempEnd_Time = tempEnd_Time.Remove(0, 2);

            fields[4] = tempStart_Time + tempEnd_Time;

            // Open type 1 tail is the room count in hex, the 8-character project number, then each
            // selected 8-character room key in the dictionary's enumeration order. Unselected
            // rooms are skipped without any length check.
            if (allOpenType == 1)
            {
                subFields[0] = String.Format("{0:X2}", numberOfRooms);

                if (projectNo.Length != 8)
                    return new[] { Properties.Resources.WrongProjectNo };

                subFields[1] = projectNo;
                subFields[2] = String.Empty;

                foreach (var roomPair in rooms)
                {
                    if (roomPair.Value == true)
                    {
                        if (roomPair.Key.Length != 8)
                            return new[] { Properties.Resources.WrongRoom };
                        subFields[2] += roomPair.Key;
                    }
                }

                fields[5] = subFields[0] + subFields[1] + subFields[2];
            }
            else if (allOpenType == 2)
            {
                // Open type 2 tail is the count of selected MAC keys in hex, followed by those
                // 6-character keys; for example, two selected keys give 02 plus 12 characters.
                subFields[1] = String.Empty;

                int count = 0;

                foreach (var MACPair in macs)
                {
                    if (MACPair.Value == true)
                    {
                        if (MACPair.Key.Length != 6)
                            return new[] { Properties.Resources.WrongMAC };

                        subFields[1] += MACPair.Key;
                        count++;
                    }
                }

                subFields[0] = String.Format("{0:X2}", count);
                
                fields[5] = subFields[0] + subFields[1];
            }
            else if (allOpenType == 3)
            {
                // Open type 3 works like type 2, but each selected key must be exactly 4
                // characters.
                subFields[1] = String.Empty;

                int count = 0;

                foreach (var MACPair in macs)
                {
                    if (MACPair.Value == true)
                    {
                        if (MACPair.Key.Length != 4)
                            return new[] { Properties.Resources.WrongMAC4 };

                        subFields[1] += MACPair.Key;
                        count++;
                    }
                }

                subFields[0] = String.Format("{0:X2}", count);

                fields[5] = subFields[0] + subFields[1];
            }

            // Any other open type leaves fields[5] null, which concatenates as empty, so the payload
            // is just the 34-character header and times.
            String toXxTea = fields[3] + fields[4] + fields[5];

            // The 1000-character cap keeps the block count at 125 (7D) or below, so it always fits
            // the two hex digits in fields[2].
            if (toXxTea.Length > 1000)
                return new[] { Properties.Resources.TooLong };

            // Both branches count 8-character blocks rounded up. They differ only in the second
            // byte, which is 00 here.
            if (allUnencrypted == 1)
            {
                int qwordNumber = toXxTea.Length / 8;

                if (qwordNumber * 8 < toXxTea.Length)
                    qwordNumber++;

                subFields[0] = String.Format("{0:X2}", qwordNumber);
                subFields[1] = "00";
                subFields[2] = userKey;

                fields[2] = subFields[0] + subFields[1] + subFields[2];
            }
            else
            {
                int qwordNumber = toXxTea.Length / 8;

                if (toXxTea.Length % 8 != 0)
                    qwordNumber++;

                subFields[0] = String.Format("{0:X2}", qwordNumber);
                // The second byte is half the length of the partial last block. A 45-character
                // payload gives 6 blocks (06), and 45 % 8 / 2 = 2 (02); integer division drops an
                // odd leftover.
                subFields[1] = String.Format("{0:X2}", toXxTea.Length % 8 / 2);
                subFields[2] = userKey;

                fields[2] = subFields[0] + subFields[1] + subFields[2];
            }

            // User data and key appear only in the prefix. The payload is returned as built, as
            // the second element.
            string qrData = fields[0] + '|' + fields[1] + fields[2];
            return new[] { qrData, toXxTea };
        }
    }
}
