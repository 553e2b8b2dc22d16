using System;
using System.Collections.Generic;

namespace Valnotra.ValnotraRun.Objects.ProtocolDataTypes
{
    /// <summary>
    /// An identifier as the controller keeps it: a keypad code or a card's number (uNum, the
    /// decimal text of facility and code joined by IdentifierTConverter). Record {1: qualif, 2:
    /// content}, the form events carry it in under fids.IDENTIFIER.
    /// </summary>
    internal class identifier_t
    {
        internal enum QualifType : uint
        {
            UNUM = 1,
            KEYBENTRYCODE = 2
        }

        internal readonly QualifType _qualif;
        internal readonly string _content;

        internal identifier_t(QualifType qualif, string content)
        {
            _qualif = qualif;
            _content = content;
        }

        internal UslRecord ToUslRecord()
        {
            var r = new UslRecord();
            r.AddUint(1, (uint)_qualif);
            r.AddString(2, _content);
            return r;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", _qualif, _content);
        }
    }

    /// <summary>A point of a weekly schedule: from Time (minutes from the week's start) on, Val.</summary>
    internal class shpoint_t
    {
        internal uint Time;
        internal uint Val;
    }

    /// <summary>A shared rule: the weekly schedule and the one for holidays.</summary>
    internal class shrules_t
    {
        internal List<shpoint_t> MainSched;
        internal List<shpoint_t> HdSched;
    }

    /// <summary>Which shared rule applies to a person at an access point, for each of its sides.</summary>
    internal class shrlink_t
    {
        internal uint AcpLocation;
        internal uint SharedScheduleFirstSide;
        internal uint SharedScheduleSecondSide;
    }

    /// <summary>An access point's side that leads into an anti-passback zone.</summary>
    internal class apsi_t
    {
        internal uint AcpLocation;
        internal uint Side;
    }

    /// <summary>The controller's timestamp_t: seconds since 1970-01-01 00:00 UTC.</summary>
    internal static class Utils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static DateTime ConvertTimestamp_tToDateTime(uint timestamp)
        {
            return Epoch.AddSeconds(timestamp).ToLocalTime();
        }

        internal static uint ConvertDateTimeToTimestamp_t(DateTime dt)
        {
            return (uint)(dt.ToUniversalTime() - Epoch).TotalSeconds;
        }

        internal static uint ConvertDtUtcNowToTimestamp_t()
        {
            return ConvertDateTimeToTimestamp_t(DateTime.UtcNow);
        }
    }
}
