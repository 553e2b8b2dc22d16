/*
 * Converts a weekly plan of access-mode intervals to and from XML, with one element per day
 * holding Interval children whose type, begin and end attributes are minutes from midnight. Both
 * Pack overloads write every day of the week and turn an end of 1439 into 1440. Parse reads the
 * XML from a base64 UTF-8 string and keeps only intervals whose attributes parse and whose type
 * lies within the WrapperUtils bounds. Each kept interval becomes an Interval, whose constructor
 * turns an end of 1440 back into 1439.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace QuadeDor
{
    internal static class AcsModesXmlHelper
    {
        private static readonly string ROOT_NAME = "VeldedorReaderAccessModesWeekPlan";
        private static readonly string INTERVAL_NAME = "Interval";
        private static readonly string BEGIN_NAME = "begin";
        private static readonly string END_NAME = "end";
        private static readonly string TYPE_NAME = "type";
        /// <summary>
        /// Matches exactly two digits, a colon and two digits; such values are read as clock times
        /// rather than plain minute counts.
        /// </summary>
        private static Regex _oldVerTimeRegex = new Regex(@"^(\d{2}:\d{2})$");

        /// <summary>
        /// Tuple items are type, begin minute and end minute. Every DayOfWeek must be a key in
        /// source, since the indexer throws for a missing day; an empty list yields an empty day
        /// element.
        /// </summary>
        internal static string Pack(Dictionary<DayOfWeek, List<Tuple<int, int, int>>> source)
        {
            var rootEl = new XElement(ROOT_NAME);

            foreach (DayOfWeek dow in Enum.GetValues(typeof(DayOfWeek)))
            {
                // An end of 1439 is written as 1440, so a whole-day interval 0–1439 is stored as
                // 0–1440; other values pass through unchanged.
                rootEl.Add(new XElement(dow.ToString(),
                    source[dow].Select(i => new XElement(INTERVAL_NAME,
                        new XAttribute(TYPE_NAME, i.Item1),
                        new XAttribute(BEGIN_NAME, i.Item2),
                        new XAttribute(END_NAME, i.Item3 == 1439 ? 1440 : i.Item3)))));
            }

            return rootEl.ToString();
        }

        internal static string Pack(Dictionary<DayOfWeek, List<Interval>> source)
        {
            var rootEl = new XElement(ROOT_NAME);

            foreach (DayOfWeek dow in Enum.GetValues(typeof(DayOfWeek)))
            {
                rootEl.Add(new XElement(dow.ToString(),
                    source[dow].Select(i => new XElement(INTERVAL_NAME,
                        new XAttribute(TYPE_NAME, i.AcsType),
                        new XAttribute(BEGIN_NAME, i.BeginMinutes),
                        new XAttribute(END_NAME, i.EndMinutes == 1439 ? 1440 : i.EndMinutes)))));
            }

            return rootEl.ToString();
        }

        /// <summary>
        /// Accepts clock text such as "08:30" (510) or "24:00" (1440), or a plain integer from 0 to
        /// 1440; "25:00" matches the pattern but fails the exact parse and returns false.
        /// </summary>
        private static bool tryParseHikTime(string source, out int value)
        {
            if (_oldVerTimeRegex.Match(source).Success) //Veldedor format hh:mm
            {
                if (source == "24:00")
                {
                    value = 1440;
                    return true;
                }

                DateTime time;
                if (DateTime.TryParseExact(source, "HH:mm", null, DateTimeStyles.None, out time))
                {
                    value = (int) time.TimeOfDay.TotalMinutes;
                    return true;
                }
                else
                {
                    value = 0;
                    return false;
                }
            }
            else //our format int
                return int.TryParse(source, out value) && value >= 0 && value <= 1440;
        }

        internal static Dictionary<DayOfWeek, List<Interval>> Parse(string data)
        {
            //Fill default
            var source = new Dictionary<DayOfWeek, List<Interval>>();

            // Empty input gives all seven days an empty list, unlike the failure paths below.
            if (data == null || string.IsNullOrWhiteSpace(data))
            {
                foreach (DayOfWeek dow in Enum.GetValues(typeof(DayOfWeek)))
                {
                    source[dow] = new List<Interval>();
                }
                return source;
            }

            //Parse data
            try
            {
                var rootEl = XElement.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
                // A wrong root returns a dictionary with no days at all.
                if (rootEl.Name != ROOT_NAME)
                    return source;

                foreach (DayOfWeek dow in Enum.GetValues(typeof(DayOfWeek)))
                {
                    var dayEl = rootEl.Element(dow.ToString());
                    if (dayEl == null)
                    {
                        source[dow] = new List<Interval>();
                        continue;
                    }

                    var dayIntervals = new List<Interval>();
                    foreach (var child in dayEl.Elements(INTERVAL_NAME).ToList())
                    {
                        var intBegin = child.Attribute(BEGIN_NAME);
                        var intEnd = child.Attribute(END_NAME);
                        var intAcsType = child.Attribute(TYPE_NAME);

                        int typeDigit;
                        int beginMin, endMin;
                        // Intervals missing an attribute, with an unparsable time or with a type
                        // outside the table bounds are dropped silently; begin and end are not
                        // checked against each other.
                        if (intBegin != null && intEnd != null && intAcsType != null &&
                            tryParseHikTime(intBegin.Value, out beginMin) && tryParseHikTime(intEnd.Value, out endMin) &&
                            int.TryParse(intAcsType.Value, out typeDigit) && typeDigit <= WrapperUtils.MaxAcsTypeDigit &&
                            typeDigit >= WrapperUtils.MinAcsTypeDigit)
                        {
                            dayIntervals.Add(new Interval(typeDigit, beginMin, endMin));
                        }
                    }
                    source[dow] = dayIntervals;
                }
            }
            catch
            {
            }

            // After an exception from bad base64 or XML, days processed before the failure remain
            // and later days are absent.
            return source;
        }
    }
}
