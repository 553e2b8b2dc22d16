using System;
using System.Text.RegularExpressions;
using RalroFen.Utils;

namespace RalroFen.ACE
{
    /// <summary>
    /// Stucture to manage local dates
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(AceDateTimeConverter))]
    public struct AceDateTime
    {
        /// <summary>
        /// Date value
        /// </summary>
        /// <remarks>
        /// WARNING: DateTimeKind should be Local (Kind = DateTimeKind.Local)
        /// </remarks>
        public DateTime Date;

        /// <summary>
        /// Summer Winter
        /// </summary>
        /// <remarks>
        /// WARNING: for compatibility with BIS ACE value is SUMMER/WINTER
        /// </remarks>
        public char SummerWinter;

        /// <summary>
        /// String conversion
        /// </summary>
        /// <returns>String representation of Date</returns>
        public override string ToString()
        {
            // The format is 14 digits followed by one marker character. For example, 2024-03-05
            // 14:07:09 with 'S' gives "20240305140709S".
            return string.Format("{0:yyyyMMddHHmmss}{1}", Date, SummerWinter);
        }

        /// <summary>
        /// Parses string
        /// </summary>
        /// <returns>Parsed AceDateTime</returns>
        /// <param name="s">String to parse</param>
        public static AceDateTime Parse(string s)
        {
            if (s == null)
                throw new ArgumentNullException("s");

            // The pattern is not anchored, so the first matching substring is used and any text
            // around it is ignored.
            var m = Regex.Match(s, "(?<year>[0-9]{4})(?<month>[0-9]{2})(?<day>[0-9]{2})(?<hour>[0-9]{2})(?<min>[0-9]{2})(?<sec>[0-9]{2})(?<sw>[SW]{1})");
            if (!m.Success)
                throw new FormatException();

            return new AceDateTime
            {
                Date = new DateTime(m.Get<int>("year"), m.Get<int>("month"), m.Get<int>("day"), m.Get<int>("hour"), m.Get<int>("min"), m.Get<int>("sec")),
                SummerWinter = m.Groups["sw"].Value[0],
            };
        }

        /// <summary>
        /// Tries to parse string
        /// </summary>
        /// <param name="s">String to parse</param>
        /// <param name="aceDateTime">AceDate time</param>
        /// <returns>True if string is parsed successfully</returns>
        public static bool TryParse(string s, out AceDateTime aceDateTime)
        {
            try
            {
                // Every exception, including a null argument and out-of-range parts, is reported
                // as a false return.
                aceDateTime = Parse(s);
                return true;
            }
            catch
            {
                aceDateTime = default(AceDateTime);
                return false;
            }
        }
    }

    /// <summary>
    /// Special type converter for AceDate
    /// </summary>
    public class AceDateTimeConverter : System.ComponentModel.TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            return typeof(string) == sourceType;
        }

        /// <summary>
        /// Gets a value indicating whether this converter can convert an object to the given destination type using the context.
        /// </summary>
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            return typeof(string) == destinationType;
        }

        /// <summary>
        /// Converts the given value to the type of this converter.
        /// </summary>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (!(value is string))
                return base.ConvertFrom(context, culture, value);

            // A malformed string throws FormatException from here. It does not fall back to the
            // base converter.
            return AceDateTime.Parse(value as string);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (!(value is AceDateTime) || !(destinationType == typeof(string)))
                return base.ConvertTo(context, culture, value, destinationType);

            // Output uses AceDateTime.ToString and ignores culture, so a value round-trips through
            // ConvertFrom.
            return value.ToString();
        }
    }
}
