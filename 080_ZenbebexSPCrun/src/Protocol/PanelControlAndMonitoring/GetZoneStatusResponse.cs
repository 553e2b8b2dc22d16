/*
 * Reads zone states from a panel command reply whose payload, after the reply byte, is ASCII lines
 * of tab-separated number, type, state and name. Each match adds one States entry keyed by the
 * zone number, and parsing succeeds only if at least one line matched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Zenbebex.SPC.run.Utils;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class GetZoneStatusResponse : CommandStatusResponse<ZoneState>
    {
        const string NUMBER_GROUP = "number";

        const string NAME_GROUP = "name";

        const string STATE_GROUP = "state";

        const string TYPE_GROUP = "type";

        /// <summary>
        /// The placeholders are filled as number, type, state, name; the last group excludes
        /// newline, so a name stops at the end of its line.
        /// </summary>
        const string PATTERN_FORMAT = @"(?<{0}>[\d]+)\t(?<{1}>[^\t]+)\t(?<{2}>[^\t]+)\t(?<{3}>[^\t\n]+)";

        private static readonly string PATTERN = string.Format(PATTERN_FORMAT, NUMBER_GROUP, TYPE_GROUP, STATE_GROUP, NAME_GROUP);

        private static readonly Regex REGEX = new Regex(PATTERN);

        protected override bool OnParseData(List<byte> data)
        {
            if (base.OnParseData(data))
            {
                string response = Encoding.ASCII.GetString(data.ToArray(), 1, Length - 1);
                var matches = REGEX.Matches(response);
                foreach (Match m in matches)
                {
                    if (m.Success)
                    {
                        int number = RegexHelper.GetParamAsInt(m, NUMBER_GROUP);
                        ZoneState state = RegexHelper.GetParamAsEnum(m, STATE_GROUP, ZoneState.Isolate);
                        States.Add(number, state);
                    }
                }
                return States.Any(n => true);
            }
            return false;
        }
    }
}
