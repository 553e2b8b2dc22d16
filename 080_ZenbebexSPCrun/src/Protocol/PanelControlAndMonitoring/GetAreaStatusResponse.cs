/*
 * Reads area states from a panel command reply whose payload, after the reply byte, is ASCII text
 * of tab-separated number, name and numeric state. Each regex match adds one entry to States, and
 * parsing succeeds only if at least one line matched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Zenbebex.SPC.run.Utils;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class GetAreaStatusResponse : CommandStatusResponse<AreaState>
    {
        const string NUMBER_GROUP = "number";

        const string NAME_GROUP = "name";

        const string STATE_GROUP = "state";

        const string PATTERN_FORMAT = @"(?<{0}>[\d]+)\t(?<{1}>[^\t]+)\t(?<{2}>[\d]+)";

        private static readonly string PATTERN = string.Format(PATTERN_FORMAT, NUMBER_GROUP, NAME_GROUP, STATE_GROUP);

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
                        // The digit text is cast straight to AreaState, so numbers outside the
                        // enum are kept as raw values.
                        AreaState state = (AreaState)RegexHelper.GetParamAsInt(m, STATE_GROUP);
                        // A repeated area number in the text makes Dictionary.Add throw
                        // ArgumentException.
                        States.Add(number, state);
                    }
                }
                return States.Any(n => true);
            }
            return false;
        }
    }
}
