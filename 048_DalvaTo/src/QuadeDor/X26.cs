/*
 * Small helpers: fixed-length UTF-8 byte buffers and their reverse, comparison of named message
 * parameters, the two-way mapping between schedule ids and numeric templates, and lookup of a user
 * by guid in an SprParser.
 */
using DRAREREX.Misc;
using DalvaTo;
using JaldeRen;
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;

namespace QuadeDor
{
    internal static class Extension
    {
        /// <summary>
        /// Encodes as UTF-8 into a zero-filled buffer of exactly maxLength bytes and cuts longer
        /// text, so "abc" with 5 gives 61 62 63 00 00.
        /// </summary>
        public static Byte[] StringToByteArray(this String source, UInt32 maxLength)
        {
            Byte[] buf = System.Text.Encoding.UTF8.GetBytes(source);
            Byte[] result = new Byte[maxLength];

            Array.Copy(buf, 0, result, 0, ((buf.Length > maxLength) ? (Int32)maxLength : buf.Length));

            return result;
        }
    }

    internal static class Utils
    {
        internal static Boolean IsAllParamEqual(Msg msg1, Msg msg2, params String[] paramNames)
        {
            // Compares each named parameter by string equality. With no names given, All returns
            // true.
            return paramNames.All(p => msg1.GetParam(p) == msg2.GetParam(p));
        }

        public static String ByteArrayToString(this Byte[] source)
        {
            if (source != null)
                return System.Text.Encoding.UTF8.GetString(source.TakeWhile(c => c != 0).ToArray());
            return String.Empty;
        }
        
        internal static String HikTemplateToScheduleId(UInt32 dwTemplateNo)
        {
            // Template 1 means "*", 0 and 2 both mean "-", and higher values shift down by two, so
            // 5 gives "3".
            switch (dwTemplateNo)
            {
                case 1: return "*";
                case 0:
                case 2: return "-";
                default: return (dwTemplateNo - 2).ToString();
            }
        }

        internal static UInt32 ScheduleToHikTemplate(String scheduleId)
        {
            UInt32 scheduleNum = 0;
            switch (scheduleId)
            {
                case "*": return 1;
                case "-": return 2;
                default:
                    {
                        // The inverse mapping: "3" gives 5, and text that is not an unsigned
                        // number falls back to 2, the "-" template.
                        if (!UInt32.TryParse(scheduleId, out scheduleNum))
                            return 2;
                        break;
                    }
            }

            return scheduleNum + 2;
        }
    }

    internal static class SprParserExtension
    {
        internal static User FindUserByGuid(this SprParser theParser, Guid guid)
        {
            // Users are matched on ExtendedParams["guid"] against the braced form of the guid,
            // ignoring case. The result is the first match, or the default value when none
            // matches.
            String guidStr = guid.ToString("B");
            return theParser.IntellectUsers.Values.FirstOrDefault(u => (CultureInfo.CurrentCulture.CompareInfo.Compare(u.ExtendedParams["guid"], guidStr, CompareOptions.IgnoreCase) == 0));
        }
    }
}
