/*
 * Converts strings to bool, integer, floating-point and DateTime values. Apart from the boolean
 * rule, each method is a direct call to the matching .NET Parse.
 */
using System;
using System.IO.BACnet;

namespace QuadeDor
{
    namespace bacnetwrapper_run
    {
        namespace Utils
        {
            static class BacnetStringConverter
            {
                public static bool ToBoolean(string value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }

                    // Lowercasing makes the match case-insensitive, so "TRUE" and "1" both give
                    // true; any other text, including "yes" or an empty string, throws
                    // FormatException.
                    switch (value.ToLower())
                    {
                        case "0":
                        case "false":
                            return false;
                        case "1":
                        case "true":
                            return true;
                        default:
                            throw new FormatException();
                    }
                }

                public static UInt32 ToUnsignedInt(string value)
                {
                    // Parse uses the current culture and throws on null, non-numeric or
                    // out-of-range text, for example "-1" or "4294967296" here.
                    return UInt32.Parse(value);
                }

                public static Int32 ToSignedInt(string value)
                {
                    return Int32.Parse(value);
                }

                public static Single ToReal(string value)
                {
                    return Single.Parse(value);
                }

                public static Double ToDouble(string value)
                {
                    return Double.Parse(value);
                }

                public static UInt32 ToEnumerated(string value)
                {
                    // Enumerated values are parsed exactly like unsigned integers.
                    return UInt32.Parse(value);
                }

                public static DateTime ToDate(string value)
                {
                    return DateTime.Parse(value);
                }

                public static DateTime ToTime(string value)
                {
                    // Parses a full date and time just like ToDate; a time-only string gets
                    // today's date.
                    return DateTime.Parse(value);
                }
            }
        }
    }
}
