/*
 * Parses an incoming event frame once the base parse accepts it. Its data bytes are read as ASCII
 * and matched against a pattern that yields a time, a two-character event code, a source number
 * and an optional extended code. Gate tries this after PollRequest and TcpEstablishRequest. The
 * parsed code also decides SourceType through EventHelper, and the reply is built with minor code
 * 1.
 */
namespace Zenbebex.SPC.run.Protocol.EventReporting
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using Utils;

    internal class EventRequest : EdpRequest<EventResponse>
    {
        #region Constants
        private const string NUMBER_GROUP = "number";                                                   ///Number group name
        private const string TIME_GROUP = "time";                                                       ///Time group name
        private const string EVENT_GROUP = "event";                                                     ///Event group name
        private const string EVENT_EX_GROUP = "eventEx";                                                ///EventEx group name

        private const string TIME_FORMAT = "HHmmssddMMyyyy";                                            ///Time format in event message

        /// <summary>
        /// After string.Format, the numbered slots become the group names and the doubled braces
        /// become the quantifiers {2} and {0,2}. The event group therefore takes exactly two word
        /// characters and eventEx takes zero to two, with fields separated by '|'.
        /// </summary>
        private const string PATTERN_FORMAT = "E2[#[\\d]+\\|(?<{0}>[\\d]+)\\|(?<{1}>[\\w]{{2}})\\|(?<{2}>[\\d]+)\\|(?<{3}>[\\w]{{0,2}})";

        private static readonly string PATTERN =                                                        ///Event message pattern
            string.Format(PATTERN_FORMAT, TIME_GROUP, EVENT_GROUP, NUMBER_GROUP, EVENT_EX_GROUP);
        private static readonly Regex REGEX = new Regex(PATTERN);                                       ///<see cref="PATTERN"/> regex
        #endregion

        #region Properties
        internal string EventCode { get; private set; }                                                 ///Event 2-chars code

        internal DateTime Time { get; private set; }                                                    ///Event timestamp

        internal ushort Number { get; private set; }                                                    ///Source (zone, area, panel) number

        internal EventSourceType SourceType => EventHelper.GetSourceType(EventCode);                    ///Source type
        #endregion

        #region Constructor
        /// <summary> <inheritdoc /> </summary>
        public EventRequest() : base(0, FunctionCode.Event, (byte)EventSubCode.Event)
        {
        }
        #endregion

        #region Overrided methods
        /// <summary> <inheritdoc /> </summary>
        protected override bool OnParseData(List<byte> data)
        {
            if (base.OnParseData(data))
            {
                // Match is unanchored, so the pattern may start anywhere in the text. ASCII
                // decoding turns any byte above 0x7F into '?'.
                var match = REGEX.Match(Encoding.ASCII.GetString(Data.ToArray()));

                if (match.Success)
                {
                    Time = RegexHelper.GetParamAsDateTimeEx(match, TIME_GROUP, TIME_FORMAT, DateTime.Now);
                    Number = RegexHelper.GetParamAsUInt16(match, NUMBER_GROUP, 0);
                    EventCode = RegexHelper.GetParam(match, EVENT_GROUP);

                    // Example: event "SD" with eventEx "BA" leaves EventCode "BA", giving
                    // SourceType Zone. With an empty eventEx, IsEventCode fails and "SD" stays.
                    if (EventHelper.IsAlertCode(EventCode) && EventHelper.IsEventCode(match.Groups[EVENT_EX_GROUP].Value))
                        EventCode = match.Groups[EVENT_EX_GROUP].Value;

                    return true;
                }
            }
            // A frame that fails the base parse or the pattern returns false, and Gate then falls
            // through to its response check.
            return false;
        }

        /// <summary> <inheritdoc /> </summary>
        internal override EdpResponse OnCreateResponse(EdpResponse response)
        {
            var baseRes = base.OnCreateResponse(response);
            // Minor code 1 matches the value EventResponse's two-argument constructor sets.
            baseRes.CommandMinor = 1;

            return baseRes;
        }
        #endregion
    }
}
