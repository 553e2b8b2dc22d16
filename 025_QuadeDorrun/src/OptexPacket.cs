/*
 * Parses fixed-layout ASCII alarm records into a typed packet. A static constructor builds one
 * anchored regex from the enum names; TryParse cuts the buffer to start at a device token and end
 * before the first NUL, matches it, and turns the groups back into enum values. The last-alarm
 * area is joined by areas derived from the multi-detect field when the alarms include CC. Text
 * that does not match yields false rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace QuadeDor.run {
    internal sealed class OptexPacket {
        private readonly static string GR_DEV = "dev";
        private readonly static string GR_ADDR = "addr";
        private readonly static string GR_ALARM_TYPE = "alarm_type";
        private readonly static string GR_LAST_ALARM = "last_alarm";
        private readonly static string GR_MULTI_DETECT = "multi_detect";
        private readonly static string GR_ALARMS = "alarms";

        private readonly static Regex _regex;
        static OptexPacket() {
            var sb = new StringBuilder(@"^");
            // No RegexOptions are given, so matching is case-sensitive and agrees with the
            // case-sensitive Enum.Parse used later.
            sb.AppendFormat("(?<{0}>({1}))", GR_DEV, string.Join("|", typeof(Devices).GetEnumNames()));
            sb.AppendFormat("(?<{0}>({1}))", GR_ADDR, @"\d{3}");
            // Whitespace alternatives stand for an unset field; isEmpty later treats such captures
            // as absent.
            sb.AppendFormat("(?<{0}>({1}))", GR_ALARM_TYPE, string.Join("|", typeof(AlarmTypes).GetEnumNames()) + @"|\s{2}");
            sb.AppendFormat("(?<{0}>({1}))", GR_LAST_ALARM, string.Join("|", typeof(Areas).GetEnumNames()) + @"|\s{2,3}");
            sb.AppendFormat("(?<{0}>({1}))", GR_MULTI_DETECT, string.Join("|", typeof(MultiDetects).GetEnumNames()) + @"|\s{2}");
            sb.AppendFormat("((?<{0}>({1})){2})", GR_ALARMS, string.Join("|", typeof(Alarms).GetEnumNames()) + @"|\s{2}", "{7}");
            sb.Append(@"$");
            _regex = new Regex(sb.ToString());
        }

        internal readonly Devices Device;
        internal readonly byte Address;
        internal readonly AlarmTypes? AlarmType;
        internal readonly IReadOnlyList<Areas> Areas;
        internal readonly IReadOnlyList<Alarms> AlarmList;

        private OptexPacket(Devices device, byte addr, AlarmTypes? alarmType, IEnumerable<Areas> areas, IEnumerable<Alarms> alarms) {
            Device = device;
            Address = addr;
            AlarmType = alarmType;
            Areas = areas.ToList();
            AlarmList = alarms.ToList();
        }

        /// <summary>
        /// Only called after isEmpty has ruled out whitespace, since Enum.Parse throws on text that
        /// is not a member name.
        /// </summary>
        private static E extract<E>(Match match, string group) where E: System.Enum
            => (E)System.Enum.Parse(typeof(E), match.Groups[group].Value);

        private static bool isEmpty(Match match, string group) => string.IsNullOrWhiteSpace(match.Groups[group].Value);

        internal static bool TryParse(byte[] row, int length, out OptexPacket result) {
            result = null;
            // 26 is the shortest text the regex can match: 3 device + 3 address + 2 type + 2
            // last-alarm + 2 multi-detect + 7×2 alarm slots; a three-letter area such as A11 makes
            // it 27.
            if(row == null || length < 26) {
                return false;
            }
            var str = Encoding.ASCII.GetString(row, 0, length);
            // RLS is searched first, so if both tokens occur, the text is cut at RLS even when PIE
            // comes earlier.
            var i = str.IndexOf("RLS");
            if(i == -1) {
                i = str.IndexOf("PIE");
            }
            if(i == -1) {
                return false;
            }
            if(i > 0) {
                str = str.Substring(i, str.Length - i);
            }
            // Everything from the first NUL on is dropped, since the $ anchor would otherwise
            // reject trailing padding.
            i = str.IndexOf('\0');
            if(i != -1) {
                str = str.Substring(0, i);
            }
            if(string.IsNullOrEmpty(str) || str.Length < 26) {
                return false;
            }
            var match = _regex.Match(str);
            // The address group accepts any three digits, so 256 to 999 fail byte.TryParse and the
            // whole packet is rejected.
            if(!match.Success || !byte.TryParse(match.Groups[GR_ADDR].Value, out var addr)) {
                return false;
            }
            // Each of the seven slots is a separate capture; blank slots are skipped and repeats
            // collapse, e.g. CC, two spaces, CC, DQ give [CC, DQ] in first-seen order.
            var alarms = Enumerable.Range(0, match.Groups[GR_ALARMS].Captures.Count)
                                   .Select(idx => match.Groups[GR_ALARMS].Captures[idx].Value)
                                   .Where(a => !string.IsNullOrWhiteSpace(a))
                                   .Select(a => (Alarms)System.Enum.Parse(typeof(Alarms), a))
                                   .Distinct()
                                   .ToList();

            var areas = new List<Areas>();
            // With a blank last-alarm field Areas stays empty, even when CC is present.
            if(!isEmpty(match, GR_LAST_ALARM)) {
                var lastArea = extract<Areas>(match, GR_LAST_ALARM);
                areas.Add(lastArea);
                if(alarms.Contains(Alarms.CC) && !isEmpty(match, GR_MULTI_DETECT)) {
                    var detailInner = false;
                    // Only FR, NR, CR and FN set detailInner, which is passed on to
                    // GetTypesByMultistate.
                    if(lastArea == QuadeDor.run.Areas.FR || lastArea == QuadeDor.run.Areas.NR || lastArea == QuadeDor.run.Areas.CR || lastArea == QuadeDor.run.Areas.FN) {
                        detailInner = true;
                    }
                    areas.AddRange(OptexUtils.GetTypesByMultistate(extract<MultiDetects>(match, GR_MULTI_DETECT), detailInner));
                }
            }

            result = new OptexPacket(extract<Devices>(match, GR_DEV),
                                     addr,
                                     isEmpty(match, GR_ALARM_TYPE) ? default(AlarmTypes?) : extract<AlarmTypes>(match, GR_ALARM_TYPE),
                                     areas,
                                     alarms);
            return true;
        }
    }
}
