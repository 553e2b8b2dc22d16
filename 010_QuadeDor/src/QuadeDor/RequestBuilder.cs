using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace QuadeDor
{
    internal class RequestBuilder
    {
        internal Uri BaseUri { get; set; }

        /// <summary>
        /// Without a BaseUri, URIs point at localhost. Only scheme, host, port and path are kept, so a
        /// query in BaseUri is dropped.
        /// </summary>
        private UrlString createUrlString(string path)
        {
            var host = BaseUri ?? new Uri("http://localhost");
            return UrlString.Create(host.Scheme, host.Authority, host.AbsolutePath, path);
        }

        internal Uri GetConfigUri() =>
            createUrlString("Config.backup").SetParam("action", "All").ToUri();


        /// <summary>
        /// The codes array goes through the params string[] overload and yields "[All]". Example
        /// with heartbeat 5: "…/eventManager.cgi?action=attach&amp;codes=[All]&amp;heartbeat=5".
        /// </summary>
        internal Uri GetEventSubscribeUri(int heartbeatIntervalSeconds) =>
            createUrlString("eventManager.cgi")
                .SetParam("action", "attach")
                .SetParam("codes", new[] { "All" })
                .SetParam("heartbeat", heartbeatIntervalSeconds);

        /// <summary>
        /// Parameter names are never encoded, so "Flags[0]" appears literally in the query. Events
        /// becomes "[AccessControl]".
        /// </summary>
        internal Uri GetIntelligentEventSubscribeUri(int heartbeatIntervalSeconds) =>
            createUrlString("snapManager.cgi")
                .SetParam("action", "attachFileProc")
                .SetParam("Flags[0]", "Event")
                .SetParam("Events", new[] { "AccessControl" })
                .SetParam("heartbeat", heartbeatIntervalSeconds);

        /// <summary>
        /// fileName goes through the string overload, so "/" is sent as %2f and spaces as %20.
        /// </summary>
        internal Uri GetDownloadFileUri(string fileUri) =>
            createUrlString("fileManager.cgi")
                .SetParam("action", "downloadFile")
                .SetParam("fileName", fileUri);

        /// <summary>
        /// Produces the same request as GetEventSubscribeUri(1).
        /// </summary>
        internal Uri AllEventSubscribeUri() =>
            createUrlString("eventManager.cgi")
                .SetParam("action", "attach")
                .SetParam("codes", new[] { "All" })
                .SetParam("heartbeat", 1);

        /// <summary>
        /// Always queries channel 1, unlike OpenDoorUri, which takes the channel as an argument.
        /// </summary>
        internal Uri GetDoorStateUri() =>
            createUrlString("accessControl.cgi")
                .SetParam("action", "getDoorStatus")
                .SetParam("channel", 1);

        internal Uri OpenDoorUri(int channel) =>
            createUrlString("accessControl.cgi")
                .SetParam("action", "openDoor")
                .SetParam("channel", channel);

        /// <summary>
        /// The schedule index comes from TimezoneToTimesection. tzId above 0 copies the intervals
        /// of tz. -1 opens the whole day in slot 0 and zeroes the other slots. -2 zeroes every
        /// slot. 0 and values below -2 throw.
        /// </summary>
        internal Uri SetTimeZoneUri(int tzId, Timezone tz)
        {
            var tzNum = tzId.TimezoneToTimesection();

            var builder = createUrlString("configManager.cgi")
                .SetParam("action", "setConfig")
                .SetParam($"AccessTimeSchedule[{tzNum}].Enable", "true");

            if (tzId > 0)
            {
                for (int day = 0; day < 7; ++day)
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        // Interval i applies to a day only when bit `day` of its Day mask is set.
                        // For example, Day 3 (binary 11) covers days 0 and 1. Only the first four
                        // intervals are considered. Missing or non-matching slots get a zero span.
                        // Times use TimeSpan's default text, e.g. "08:00:00-17:30:00".
                        var intervalp = tz.Intervals.Count - 1 >= i && ((tz.Intervals[i].Day >> day) & 1) == 1 ? $"{tz.Intervals[i].BeginTime.TimeOfDay}-{tz.Intervals[i].EndTime.TimeOfDay}" : "00:00:00-00:00:00";
                        // The string overload is used, so the space after "1" is sent as %20 and
                        // the colons as %3a.
                        builder.SetParam($"AccessTimeSchedule[{tzNum}].TimeSchedule[{day}][{i}]", $"1 {intervalp}");
                    }
                }
            }
            else if (tzId == -1)
            {
                for (int day = 0; day < 7; ++day)
                {
                    // For tzId -1, slot 0 spans 00:00:00–23:59:59 on every day.
                    builder.SetParam($"AccessTimeSchedule[{tzNum}].TimeSchedule[{day}][{0}]", $"1 {"00:00:00"}-{"23:59:59"}");
                    for (int i = 1; i < 4; ++i)
                    {
                        builder.SetParam($"AccessTimeSchedule[{tzNum}].TimeSchedule[{day}][{i}]", $"1 {"00:00:00"}-{"00:00:00"}");
                    }
                }
            }
            else if (tzId == -2)
            {
                // For tzId -2, all four slots are 00:00:00–00:00:00 on every day.
                for (int day = 0; day < 7; ++day)
                {
                    for (int i = 0; i < 4; ++i)
                    {
                        builder.SetParam($"AccessTimeSchedule[{tzNum}].TimeSchedule[{day}][{i}]", $"1 {"00:00:00"}-{"00:00:00"}");
                    }
                }
            }
            else
            {
                // Reached for tzId 0 and for any value below -2.
                throw new ArgumentOutOfRangeException("tzId");
            }

            return builder;
        }

        /// <summary>
        /// tzNum is used directly as the schedule index, with no TimezoneToTimesection conversion.
        /// The schedule written is identical to SetTimeZoneUri with tzId -1: slot 0 spans the full
        /// day and slots 1–3 are zero, with Enable still "true".
        /// </summary>
        internal Uri RemoveTimeZoneUri(int tzNum)
        {
            var builder = createUrlString("configManager.cgi")
                .SetParam("action", "setConfig")
                .SetParam($"AccessTimeSchedule[{tzNum}].Enable", "true");
            for (int day = 0; day < 7; ++day)
            {
                for (int i = 0; i < 4; ++i)
                {
                    string value = (i == 0) ? "23:59:59" : "00:00:00";
                    builder.SetParam($"AccessTimeSchedule[{tzNum}].TimeSchedule[{day}][{i}]", $"1 {"00:00:00"}-{value}");
                }
            }

            return builder;
        }

        /// <summary>
        /// Inserts an AccessControlCard record. TimeSections[0] is the converted timezone index,
        /// and the name, id and card fields are then added by setParamsForUser.
        /// </summary>
        internal Uri AddUserUri(User user, int tzNum)
        {
            var res = createUrlString("recordUpdater.cgi")
                .SetParam("action", "insert")
                .SetParam("name", "AccessControlCard")
                .SetParam($"TimeSections[{0}]", tzNum.TimezoneToTimesection());

            setParamsForUser(ref res, user);
            return res;
        }

        /// <summary>
        /// CardName and UserID are always set. The card fields are added only when the first card's
        /// code parses as a long. The decimal code is then sent as uppercase hex without padding,
        /// e.g. "255" becomes "FF". Cards after the first are ignored. Validity dates are added
        /// only when both Begin and Expired have values.
        /// </summary>
        private void setParamsForUser(ref UrlString res, User user)
        {
            res.SetParam("CardName", user.GetFullName())
               .SetParam("UserID", user.Id);
            long cardNo = 0;
            if (user.Cards.Count > 0 && long.TryParse(user.Cards[0].Code, out cardNo))
            {
                res.SetParam("CardNo", cardNo.ToString("X"))
                   .SetParam("CardStatus", 0)
                   .SetParam("CardType", 0);
                if (user.Begin.HasValue && user.Expired.HasValue)
                {
                    res.SetParam("ValidDateStart", user.Begin.Value.ToString("yyyy-MM-dd HH:mm:ss"))
                       .SetParam("ValidDateEnd", user.Expired.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                }
            }
        }

        internal Uri ClearUsersUri() =>
            createUrlString("recordUpdater.cgi")
                .SetParam("action", "clear")
                .SetParam("name", "AccessControlCard");

        internal Uri RemoveOneUserUri(int recNo) =>
            createUrlString("recordUpdater.cgi")
                .SetParam("action", "remove")
                .SetParam("name", "AccessControlCard")
                .SetParam("recno", recNo);

        /// <summary>
        /// Updates the record at recNo. TimeSections[0] takes tzNum exactly as passed, -1 when
        /// omitted.
        /// </summary>
        internal Uri EditUserUri(User user, int recNo, int tzNum = -1)
        {
            var res = createUrlString("recordUpdater.cgi")
                .SetParam("action", "update")
                .SetParam("name", "AccessControlCard")
                .SetParam("recno", recNo);

            setParamsForUser(ref res, user);
            // Set after setParamsForUser, so it is not overwritten by the user fields.
            res.SetParam($"TimeSections[{0}]", tzNum);
            return res;
        }

        /// <summary>
        /// Asks for up to count records in a window ending now and starting seven days earlier,
        /// both in UTC. The times are formatted "yyyy-MM-dd HH:mm:ss" and the space is sent as %20.
        /// </summary>
        internal Uri GetAllAccessRecords(int count)
        {
            var endTime = (DateTime.Now.ToUniversalTime()).ToString("yyyy-MM-dd HH:mm:ss");
            var startTime = (DateTime.Now.ToUniversalTime().AddDays(-7)).ToString("yyyy-MM-dd HH:mm:ss");            
            return createUrlString("recordFinder.cgi")
                .SetParam("action", "find")
                .SetParam("name", "AccessControlCardRec")
                .SetParam("count", count)
                .SetParam("StartTime", startTime)
                .SetParam("EndTime", endTime);
        }

        internal Uri GetRecordEventsQuerySize() =>
            createUrlString("recordFinder.cgi")
                .SetParam("action", "getQuerySize")
                .SetParam("name", "AccessControlCardRec");

        /// <summary>
        /// id goes through the string overload, so a null id throws ArgumentNullException.
        /// </summary>
        internal Uri GetRecordByUserID(string id) =>
            createUrlString("recordFinder.cgi")
                .SetParam("action", "find")
                .SetParam("name", "AccessControlCard")
                .SetParam("condition.UserID", id);
    }

    /// <summary>
    /// A mutable URL builder. Every SetParam returns the same instance for chaining. Setting an
    /// existing name replaces its value. The query lists parameters in the dictionary's enumeration
    /// order.
    /// </summary>
    internal class UrlString
    {
        /// <summary>
        /// The only way to obtain an instance, since the constructor is private.
        /// </summary>
        internal static UrlString Create(string protocol, string host, string basePath, string path) =>
              new UrlString { Protocol = protocol, Host = host, Base = basePath, Path = path };

        internal string Protocol { get; set; }
        internal string Host { get; set; }
        internal string Base { get; set; }
        internal string Path { get; set; }

        /// <summary>
        /// Keys are raw parameter names. Values are stored already URL-encoded, and array values
        /// also carry their brackets.
        /// </summary>
        private Dictionary<string, string> _parameters;

        private UrlString()
        {
            _parameters = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the decoded value and throws ArgumentException for an unknown name. An array
        /// parameter comes back with its brackets, e.g. "[All]".
        /// </summary>
        internal string GetParam(string paramName)
        {
            validateArgNotNull(paramName, "paramName");
            string paramValue;
            if (!_parameters.TryGetValue(paramName, out paramValue))
                throw new ArgumentException("Parameter does not exist", "paramName");
            return HttpUtility.UrlDecode(paramValue);
        }

        /// <summary>
        /// This overload escapes reserved characters and writes spaces as %20. The generic
        /// overload uses form encoding instead.
        /// </summary>
        internal UrlString SetParam(string paramName, string value)
        {
            // Only value is null-checked. Example: "a b/c" is stored as "a%20b%2fc"; HttpUtility
            // emits lowercase hex.
            validateArgNotNull(value, "value");
            _parameters[paramName] = HttpUtility.UrlEncode(value).Replace("+", "%20");
            return this;
        }

        /// <summary>
        /// Converts with the invariant culture, then form-encodes, so spaces become "+". Examples:
        /// 5 gives "5" and true gives "True". A string argument binds to the non-generic overload
        /// instead.
        /// </summary>
        internal UrlString SetParam<T>(string paramName, T value)
        {
            validateArgNotNull(value, "value");
            var converter = getConverter(typeof(T));
            _parameters[paramName] = HttpUtility.UrlEncode(converter.ConvertToInvariantString(value));
            return this;
        }

        internal UrlString SetParam(string paramName, params string[] values)
        {
            validateArgNotNull(paramName, "paramName");
            validateArgNotNull(values, "values");
            if (values != null)
            {
                // Each element is encoded separately, while commas and brackets stay literal. For
                // example, {"a b","c"} is stored as "[a+b,c]".
                var paramValue = String.Join(",", values.Select(HttpUtility.UrlEncode));
                _parameters[paramName] = String.Format("[{0}]", paramValue);
            }
            return this;
        }

        internal UrlString SetParam<T>(string paramName, params T[] values)
        {
            validateArgNotNull(paramName, "paramName");
            validateArgNotNull(values, "values");
            if (values != null)
            {
                var converter = getConverter(typeof(T));
                // Same shape as the string array overload after invariant conversion; for example,
                // {1,2} is stored as "[1,2]".
                var paramValue = String.Join(",", values.Select(v => converter.ConvertToInvariantString(v)).Select(HttpUtility.UrlEncode));
                _parameters[paramName] = String.Format("[{0}]", paramValue);
            }
            return this;
        }

        internal Uri ToUri() => new Uri(ToString());

        public override string ToString()
        {
            var sb = new StringBuilder();
            appendPath(sb, Protocol, "{0}://");
            if (!appendPath(sb, Host, "{0}"))
                throw new Exception("Host not set");
            appendPath(sb, Base);
            appendPath(sb, Path);
            if (_parameters.Count > 0)
            {
                sb.Append("?");
                sb.Append(String.Join("&", _parameters.Select(kvp => String.Format("{0}={1}", kvp.Key, kvp.Value))));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Trims slashes at both ends only, so "/a/b/" is appended as "/a/b". Returns false for a
        /// null or all-slash segment, which is how ToString detects a missing host.
        /// </summary>
        private static bool appendPath(StringBuilder sb, string path, string appendFormat = "/{0}")
        {
            path = (path ?? String.Empty).Trim('/');
            if (path != String.Empty)
            {
                sb.AppendFormat(appendFormat, path);
                return true;
            }
            return false;
        }

        private static void validateArgNotNull(object argValue, string argName)
        {
            if (argValue == null)
                throw new ArgumentNullException(argName);
        }

        /// <summary>
        /// Throws InvalidCastException for types whose TypeDescriptor converter reports no
        /// conversion from string.
        /// </summary>
        private static System.ComponentModel.TypeConverter getConverter(Type targetType)
        {
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(targetType);
            if ((converter == null) || (!converter.CanConvertFrom(typeof(string))))
                throw new InvalidCastException(String.Format("No converter from string to {0}", targetType.Name));
            return converter;
        }

        public static implicit operator string(UrlString urlString)
        {
            if (urlString == null)
                return null;
            return urlString.ToString();
        }

        /// <summary>
        /// Lets RequestBuilder methods declared as returning Uri return a UrlString directly.
        /// Building the Uri can throw if the assembled text is not a valid URI.
        /// </summary>
        public static implicit operator Uri(UrlString urlString)
        {
            if (urlString == null)
                return null;
            return urlString.ToUri();
        }
    }
}
