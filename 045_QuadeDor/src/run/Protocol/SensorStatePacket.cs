/*
 * Parses a SENSORSSTATES reply of 240 two-character hex values, each optionally followed by any
 * one character. Zone i's SensorState comes from capture i.
 */
using System.Text.RegularExpressions;

namespace QuadeDor.run.Protocol
{
    class SensorStatePacket : StatePacket<SensorState>
    {
        private static Regex _regex = new Regex(@"^SENSORSSTATES:((?<state>[\d|a-f|A-F]{2}).?){240}", RegexOptions.Compiled);

        static SensorState getSensorState(Match parts, int index)
        {
            return new SensorState(parts.Groups["state"].Captures[index].Value);
        }

        internal static bool TryParse(string data, out Packet result)
        {
            return TryParse<SensorStatePacket>(data, _regex, Consts.MAX_ZONE_COUNT, getSensorState, out result);
        }
    }
}
