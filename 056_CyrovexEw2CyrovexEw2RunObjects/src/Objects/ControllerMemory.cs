using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyrovexEw2.CyrovexEw2Run.Objects {
    /// <summary>Thrown when a card area has no free record left: all accounts have to be rewritten.</summary>
    internal class NeedToOverwriteAllUsersException : Exception {
        internal NeedToOverwriteAllUsersException(string message) : base(message) { }
    }

    /// <summary>A card record in a card area: its value and record number.</summary>
    internal class CardInMemory {
        internal ulong Code { get; set; }
        internal ulong Facility { get; set; }
        internal int Position { get; set; }

        /// <summary>Index order: facility, then code.</summary>
        internal static int Compare(CardInMemory a, CardInMemory b) {
            int result = a.Facility.CompareTo(b.Facility);
            return result != 0 ? result : a.Code.CompareTo(b.Code);
        }
    }

    /// <summary>
    /// One day schedule in the schedule area: up to two intervals. Its record is two 24-bit
    /// intervals, each begin and end as (hour &lt;&lt; 6) + minute in 12 bits, high byte first;
    /// an interval not set is FF FF FF.
    /// </summary>
    internal class ScheduleInMemory {
        internal TimeSpan? Start1 { get; set; }
        internal TimeSpan? End1 { get; set; }
        internal TimeSpan? Start2 { get; set; }
        internal TimeSpan? End2 { get; set; }
        internal int Position { get; set; }

        internal byte[] GetIntervalBytes() {
            List<byte> result = new List<byte>();
            result.AddRange(intervalBytes(Start1, End1));
            result.AddRange(intervalBytes(Start2, End2));
            return result.ToArray();
        }

        internal bool IsEqual(ScheduleInMemory other) {
            return other != null && Start1 == other.Start1 && End1 == other.End1 && Start2 == other.Start2 && End2 == other.End2;
        }

        private static byte[] intervalBytes(TimeSpan? start, TimeSpan? end) {
            if (start == null || end == null) {
                return new byte[] { 0xFF, 0xFF, 0xFF };
            }
            int value = (pack(start.Value) << 12) + pack(end.Value);
            return new byte[] { (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static int pack(TimeSpan time) {
            return (time.Hours << 6) + time.Minutes;
        }
    }

    /// <summary>
    /// What the driver knows of a controller's memory: the cards in the active card area with
    /// their record numbers, and the schedules written. Packed into the core object's parameters
    /// ("_cards": facility:code:position;..., "_schedules": position:start1-end1,start2-end2;...
    /// with times in minutes, empty when not set) and read back from them on INIT.
    /// </summary>
    internal class ControllerMemory {
        /// <summary>Records of 40 bytes in one card area (0x600028 .. 0x700028).</summary>
        internal const int MAX_CARD_POSITIONS = (7340072 - 6291496) / 40;
        /// <summary>Six-byte records between the schedule area and the rights, less the two fixed ones.</summary>
        internal const int MAX_SCHEDULES = (3164800 - 3164200) / 6 - 2;

        internal ControllerMemory() {
            Cards = new List<CardInMemory>();
            Schedules = new List<ScheduleInMemory>();
        }

        internal List<CardInMemory> Cards { get; private set; }
        internal List<ScheduleInMemory> Schedules { get; private set; }
        internal bool NeedUpdateIndexes { get; set; }
        /// <summary>Records used in the card area so far: the next card goes there.</summary>
        internal int MaxCardPosition { get; private set; }

        internal void ClearCards() {
            Cards.Clear();
            MaxCardPosition = 0;
        }

        internal int GetNewPosition() {
            if (MaxCardPosition >= MAX_CARD_POSITIONS) {
                throw new NeedToOverwriteAllUsersException("No free record in the card area");
            }
            return MaxCardPosition++;
        }

        internal int FindFreeSpaceForSchedule() {
            if (Schedules.Count >= MAX_SCHEDULES) {
                throw new InvalidOperationException("No free record in the schedule area");
            }
            return Schedules.Count;
        }

        internal bool IsScheduleExist(ScheduleInMemory schedule) {
            return Schedules.Any(s => s.IsEqual(schedule));
        }

        internal void PackCards(out string cards) {
            cards = string.Join(";", Cards.Select(c => string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", c.Facility, c.Code, c.Position)));
        }

        internal void PackSchedules(out string schedules) {
            schedules = string.Join(";", Schedules.Select(s => string.Format("{0}:{1}-{2},{3}-{4}", s.Position,
                minutes(s.Start1), minutes(s.End1), minutes(s.Start2), minutes(s.End2))));
        }

        /// <summary>Reads what PackCards / PackSchedules wrote; parts that don't parse are skipped.</summary>
        internal void Unpack(string cards, string schedules, string maxCardPosition) {
            foreach (string item in (cards ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] f = item.Split(':');
                ulong facility, code;
                int position;
                if (f.Length == 3 && ulong.TryParse(f[0], out facility) && ulong.TryParse(f[1], out code) && int.TryParse(f[2], out position)) {
                    Cards.Add(new CardInMemory { Facility = facility, Code = code, Position = position });
                }
            }
            int max;
            MaxCardPosition = int.TryParse(maxCardPosition, out max) ? max : (Cards.Count == 0 ? 0 : Cards.Max(c => c.Position) + 1);
            foreach (string item in (schedules ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] f = item.Split(':', ',');
                int position;
                if (f.Length != 3 || !int.TryParse(f[0], out position)) {
                    continue;
                }
                TimeSpan? s1, e1, s2, e2;
                interval(f[1], out s1, out e1);
                interval(f[2], out s2, out e2);
                Schedules.Add(new ScheduleInMemory { Position = position, Start1 = s1, End1 = e1, Start2 = s2, End2 = e2 });
            }
        }

        private static string minutes(TimeSpan? time) {
            return time.HasValue ? ((int)time.Value.TotalMinutes).ToString(CultureInfo.InvariantCulture) : "";
        }

        private static void interval(string text, out TimeSpan? start, out TimeSpan? end) {
            string[] f = text.Split('-');
            int s, e;
            bool ok = f.Length == 2 && int.TryParse(f[0], out s) & int.TryParse(f[1], out e);
            start = ok && int.TryParse(f[0], out s) ? TimeSpan.FromMinutes(s) : (TimeSpan?)null;
            end = ok && int.TryParse(f[1], out e) ? TimeSpan.FromMinutes(e) : (TimeSpan?)null;
        }
    }
}
