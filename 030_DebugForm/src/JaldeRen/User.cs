// A person of the core's directory as the drivers see it (no part holds this class): written
// from its callers in the drivers, SprParser, Level and Department.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAREREX.Misc;

namespace JaldeRen
{
    /// <summary>
    /// A person with cards, PIN, access levels, validity dates and extended parameters, read from
    /// SETUP_PERSON or from one entry of the full config. The core's person parameters: person_id,
    /// name, parent_id (department), level_id ("*" always, "-" never, else ids joined by ',';
    /// an empty first entry, as in ",3,4" or "", adds the department's levels), levels_times
    /// ("id_dd-MM-yy H:mm:ss*dd-MM-yy H:mm:ss" joined by ','), facility_code and card (space
    /// separated, paired by position), pin, is_locked, is_apb, begin and expired
    /// ("dd.MM.yyyy HH:mm:ss"), area_id; the full config holds them in this order, SEPARATOR2
    /// between them, followed by the extended parameters by position.
    /// </summary>
    internal sealed class User
    {
        private static readonly string[] FIELDS = { "person_id", "name", "parent_id", "level_id", "levels_times",
            "facility_code", "card", "pin", "is_locked", "is_apb", "begin", "expired", "area_id" };

        internal sealed class Card
        {
            internal readonly string Facility;
            internal readonly string Code;

            internal Card(string code, string facility)
            {
                Facility = facility;
                Code = code;
            }
        }

        /// <summary>A level of the user; Begin/End bound a temporary level.</summary>
        internal sealed class LevelInfo
        {
            internal readonly int Id;
            internal readonly bool Inherited;
            internal readonly DateTime? Begin;
            internal readonly DateTime? End;

            internal LevelInfo(int id, bool inherited, DateTime? begin = null, DateTime? end = null)
            {
                Id = id;
                Inherited = inherited;
                Begin = begin;
                End = end;
            }

            internal bool Temporary { get { return Begin.HasValue || End.HasValue; } }

            /// <summary>False outside the level's time bounds.</summary>
            internal bool IsActive
            {
                get
                {
                    var now = DateTime.Now;
                    return (!Begin.HasValue || Begin.Value <= now) && (!End.HasValue || now <= End.Value);
                }
            }
        }

        internal readonly string Id;
        internal readonly string Name;
        internal readonly string DepId;
        internal string AreaID { get; set; }
        internal readonly string PinCode;
        internal readonly bool IsBlocked;
        internal readonly bool IsApb;
        internal readonly DateTime? Begin;
        internal readonly DateTime? Expired;
        internal readonly IReadOnlyList<Card> Cards;
        internal readonly IReadOnlyList<LevelInfo> Levels;
        internal readonly Dictionary<string, string> ExtendedParams;

        /// <summary>Set by SprParser on the object a change has replaced or removed.</summary>
        internal bool IsOld { get; private set; }

        private User(string[] values, IReadOnlyList<Card> cards, IReadOnlyList<LevelInfo> levels, Dictionary<string, string> extendedParams)
        {
            Id = values[0];
            Name = values[1];
            DepId = values[2];
            PinCode = values[7];
            IsBlocked = values[8] == "1";
            IsApb = values[9] == "1";
            Begin = parseDate(values[10]);
            Expired = parseDate(values[11]);
            AreaID = values[12];
            Cards = cards;
            Levels = levels;
            ExtendedParams = extendedParams;
        }

        private User(User source, IReadOnlyList<LevelInfo> levels)
        {
            Id = source.Id;
            Name = source.Name;
            DepId = source.DepId;
            PinCode = source.PinCode;
            IsBlocked = source.IsBlocked;
            IsApb = source.IsApb;
            Begin = source.Begin;
            Expired = source.Expired;
            AreaID = source.AreaID;
            Cards = source.Cards;
            Levels = levels;
            ExtendedParams = source.ExtendedParams;
        }

        internal bool IsAlwaysLevel { get { return Levels.Any(l => l.Id == SprParser.ALWAYS && l.IsActive); } }

        /// <summary>True when the user has no level but "never".</summary>
        internal bool IsNeverLevel { get { return Levels.All(l => l.Id == SprParser.NEVER); } }

        /// <summary>Ids of the active levels, without the "always"/"never" marks.</summary>
        internal IEnumerable<int> ActiveLevelIds
        {
            get { return Levels.Where(l => l.IsActive && l.Id != SprParser.ALWAYS && l.Id != SprParser.NEVER).Select(l => l.Id); }
        }

        internal void SetOld()
        {
            IsOld = true;
        }

        internal string GetUserParam(string name, string defaultValue = "")
        {
            string value;
            return ExtendedParams.TryGetValue(name, out value) && !string.IsNullOrEmpty(value) ? value : defaultValue;
        }

        internal int GetUserParamAsInt(string name)
        {
            int value;
            return int.TryParse(GetUserParam(name), out value) ? value : 0;
        }

        internal static User GetUserByCard(string facility, string code)
        {
            return SprParser.Get().IntellectUsers.Values.FirstOrDefault(u => u.Cards.Any(c => c.Facility == facility && c.Code == code));
        }

        internal static User GetUserByCard(Card card)
        {
            return card == null ? null : GetUserByCard(card.Facility, card.Code);
        }

        internal static User GetUserByPinCode(string pinCode)
        {
            return string.IsNullOrEmpty(pinCode) ? null : SprParser.Get().IntellectUsers.Values.FirstOrDefault(u => u.PinCode == pinCode);
        }

        /// <summary>
        /// The access decision at an access point now, checked in order: the point is named, the
        /// user is not blocked, the dates are valid, a level allows the point in its time zone
        /// (holidays included, see Timezone.IsActive), and with anti-passback the user is not
        /// already in the area apbAreaID.
        /// </summary>
        internal AccessState CheckAccessState(string accessPointId, string accessPointType, bool checkBlock = true,
            bool checkDates = false, string apbAreaID = "")
        {
            if (string.IsNullOrWhiteSpace(accessPointId) || string.IsNullOrWhiteSpace(accessPointType))
                return AccessState.WrongAccessPoint;

            if (checkBlock && IsBlocked)
                return AccessState.UserBlocked;

            if (checkDates)
            {
                var now = DateTime.Now;
                if (Begin.HasValue && now < Begin.Value)
                    return AccessState.DateHasNotCome;
                if (Expired.HasValue && now > Expired.Value)
                    return AccessState.CardExpired;
            }

            var state = checkLevels(accessPointId, accessPointType);
            if (state == AccessState.AccessAllowed && IsApb && !string.IsNullOrWhiteSpace(apbAreaID) && AreaID == apbAreaID)
                return AccessState.Antipassback;

            return state;
        }

        /// <summary>"Never" beats "always"; else the first level that allows the point decides, or
        /// the last refusal of a level holding the point, or WrongLevel when none holds it.</summary>
        private AccessState checkLevels(string accessPointId, string accessPointType)
        {
            if (IsNeverLevel)
                return AccessState.NeverLevel;
            if (IsAlwaysLevel)
                return AccessState.AccessAllowed;

            var result = AccessState.WrongLevel;
            foreach (var info in Levels)
            {
                Level level;
                if (!SprParser.Get().IntellectLevels.TryGetValue(info.Id, out level))
                    continue;

                var state = level.CheckAccessState(accessPointId, accessPointType, info);
                if (state == AccessState.AccessAllowed)
                    return state;
                if (state != AccessState.WrongAccessPoint)
                    result = state;
            }
            return result;
        }

        /// <summary>A copy whose inherited levels are those of the department now.</summary>
        internal User ChangeInheritedLevels(Department actual)
        {
            return new User(this, Levels.Where(l => !l.Inherited).Concat(inheritedLevels(actual)).ToList());
        }

        /// <summary>Level ids of a level_id text: "*" gives ALWAYS, "-" NEVER; others are skipped.</summary>
        internal static List<int> ParseLevelsList(string levels)
        {
            var result = new List<int>();
            foreach (var item in (levels ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                int id;
                if (item == "*")
                    id = SprParser.ALWAYS;
                else if (item == "-")
                    id = SprParser.NEVER;
                else if (!int.TryParse(item, out id))
                    continue;

                if (!result.Contains(id))
                    result.Add(id);
            }
            return result;
        }

        /// <summary>One entry of the full config; false without an id or with too few fields.</summary>
        internal static bool TryParse(string userString, SprParser.CardTransformFunc cardTransform, out User destination)
        {
            destination = null;
            var values = userString.Split(SeparatorConfig.SEPARATOR2);
            var extNames = SprParser.Get().ExtUserParamsForFullCfg.ToList();
            if (values.Length < FIELDS.Length + (extNames.Count == 0 ? 0 : extNames.Max(p => p.Key) + 1) || string.IsNullOrEmpty(values[0]))
                return false;

            destination = create(values, extNames.ToDictionary(p => p.Value, p => values[FIELDS.Length + p.Key]), cardTransform);
            return true;
        }

        /// <summary>SETUP_PERSON; false without person_id. The extended parameters are read by name.</summary>
        internal static bool TryParse(ref Msg message, SprParser.CardTransformFunc cardTransform, IReadOnlyList<string> extParamNames,
            out User destination)
        {
            var msg = message;
            var values = FIELDS.Select(f => msg.GetParam(f)).ToArray();
            if (string.IsNullOrEmpty(values[0]))
            {
                destination = null;
                return false;
            }

            var extendedParams = new Dictionary<string, string>();
            foreach (var name in extParamNames)
                extendedParams[name] = msg.GetParam(name);

            destination = create(values, extendedParams, cardTransform);
            return true;
        }

        private static User create(string[] values, Dictionary<string, string> extendedParams, SprParser.CardTransformFunc cardTransform)
        {
            var facilities = values[5].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var codes = values[6].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var cards = new List<Card>();
            for (int i = 0; i < Math.Max(facilities.Length, codes.Length); i++)
            {
                var card = new Card(i < codes.Length ? codes[i] : "-", i < facilities.Length ? facilities[i] : "-");
                // A transform may drop a card by returning null.
                card = cardTransform == null ? card : cardTransform(card);
                if (card != null)
                    cards.Add(card);
            }

            var times = parseLevelTimes(values[4]);
            var levels = ParseLevelsList(values[3]).Select(id => times.ContainsKey(id)
                ? new LevelInfo(id, false, times[id].Item1, times[id].Item2)
                : new LevelInfo(id, false)).ToList();

            // An empty first entry of level_id: the levels of the department are the user's too.
            Department department;
            if (values[3].Split(',')[0].Trim().Length == 0 && SprParser.Get().IntellectDepartments.TryGetValue(values[2], out department))
                levels.AddRange(inheritedLevels(department));

            return new User(values, cards, levels, extendedParams);
        }

        private static IEnumerable<LevelInfo> inheritedLevels(Department department)
        {
            return department.LevelList.Select(id => new LevelInfo(id, true));
        }

        private static Dictionary<int, Tuple<DateTime, DateTime>> parseLevelTimes(string levelsTimes)
        {
            var result = new Dictionary<int, Tuple<DateTime, DateTime>>();
            foreach (var entry in levelsTimes.Split(','))
            {
                var idAndTimes = entry.Split(new[] { '_' }, 2);
                var times = idAndTimes.Length == 2 ? idAndTimes[1].Split('*') : new string[0];
                int id;
                DateTime begin, end;
                if (times.Length == 2 && int.TryParse(idAndTimes[0], out id)
                    && DateTime.TryParseExact(times[0], "dd-MM-yy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out begin)
                    && DateTime.TryParseExact(times[1], "dd-MM-yy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out end))
                    result[id] = Tuple.Create(begin, end);
            }
            return result;
        }

        private static DateTime? parseDate(string value)
        {
            DateTime date;
            return DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                ? date : (DateTime?)null;
        }
    }
}
