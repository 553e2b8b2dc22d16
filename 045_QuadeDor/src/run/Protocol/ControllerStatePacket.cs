/*
 * Parses a DOORSSTATES reply of exactly 31 entries. Each entry is two digits, a bracketed
 * controller id (three digits or UKN) and three hex bytes. Entry i is built from capture i of both
 * named groups.
 */
using System.Text.RegularExpressions;

namespace QuadeDor.run.Protocol
{
    class ControllerStatePacket : StatePacket<ControllerState>
    {
        private static Regex _regex = new Regex(@"^DOORSSTATES:(\d{2}\[(?<index>UKN|\d{3})\](?<state>[\dA-F]{2} [\dA-F]{2} [\dA-F]{2}),?){31}", RegexOptions.Compiled);

        static ControllerState getDoorState(Match parts, int index)
        {
            return new ControllerState(parts.Groups["index"].Captures[index].Value, parts.Groups["state"].Captures[index].Value);
        }

        internal static bool TryParse(string data, out Packet result)
        {
            return TryParse<ControllerStatePacket>(data, _regex, Consts.MAX_DOOR_COUNT, getDoorState, out result);
        }
    }
}
