/*
 * Extension helpers over the user, timezone, card and holiday data held by SprParser. They build
 * readable text for users, timezones and cards, find a user by card or access code, test whether
 * today is a holiday, and decide access for a user at an access point.
 * CheckAccessStateCyrovexVersion runs its checks in a fixed order and hands the level part to
 * getAccessStateByLevelList, which reads level definitions from SprParser.Get(). Lookups scan the
 * user collection linearly and return null when nothing matches.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    using System;
    using System.Linq;
    using Properties;
    using JaldeRen;

    internal static class SprParserObjectsExtentions
    {
        /// <summary>
        /// Puts the GetNameAndSurname text before the id in brackets: name "Ann", surname "Lee" and
        /// id "7" give "Ann Lee [7]".
        /// </summary>
        internal static string ToNiceString(this User user)
        {
            return String.Format("{0} [{1}]", user.GetNameAndSurname(), user.Id);
        }

        internal static string GetNameAndSurname(this User user)
        {
            // The surname is appended only when the key exists and its value is non-empty;
            // otherwise the bare Name is returned.
            if (user.ExtendedParams.ContainsKey("surname") && !String.IsNullOrEmpty(user.ExtendedParams["surname"]))
            {
                return string.Format("{0} {1}", user.Name, user.ExtendedParams["surname"]);
            }

            return user.Name;
        }

        internal static string ToNiceString(this Timezone timezone)
        {
            // The timezone number is placed into a format string taken from the resources.
            return String.Format(Resources.TzToNiceString, timezone.Number);
        }

        internal static string ToNiceString(this User.Card card)
        {
            return string.Format("Card Code: {0} Facility: {1}", card.Code, card.Facility);
        }

        internal static User FindUserByCard(this SprParser sprParser, ulong facility, ulong card)
        {
            // Card and facility numbers are compared as decimal strings with each card's Code and
            // Facility, so a stored "042" does not match 42; the first matching user or null is
            // returned.
            return sprParser.IntellectUsers.Values.FirstOrDefault(
                user => user.Cards.Any(c => c.Code == card.ToString() && c.Facility == facility.ToString()));
        }

        internal static bool IsHolidayToday(this SprParser sprParser)
        {
            // Only the date part of each holiday is compared with today's local date, and the
            // holiday list is read from SprParser.Get() rather than from the sprParser argument.
            return SprParser.Get().IntellectHolidays.Exists(h_ => h_.Date == DateTime.Now.Date);
        }

        internal static User findPersonByAccessCode(this ulong value)
        {
            // Returns the first user, in the collection's enumeration order, whose access code
            // parses to the given value; returns null when none does.
            foreach (User user in SprParser.Get().IntellectUsers.Values)
            {
                ulong access_code;
                // Users lacking the "cyrovex_access_code" key are skipped; values that fail
                // to parse as an unsigned number are skipped.
                if (user.ExtendedParams.ContainsKey("cyrovex_access_code") &&
                    ulong.TryParse(user.ExtendedParams["cyrovex_access_code"], out access_code) && value == access_code)
                    return user;
            }

            return null;
        }

        /// <summary>
        /// The first failing check wins, in this order: access point id and type, block flag, date
        /// window (only when checkDates is set), level rules, then antipassback. A blocked user
        /// with expired dates therefore gets UserBlocked when checkBlock is true.
        /// </summary>
        internal static AccessState CheckAccessStateCyrovexVersion(this User user, string accessPointId, string accessPointType, bool checkBlock = true, 
            bool checkDates = false, string apbAreaID = "")
        {
            if (string.IsNullOrWhiteSpace(accessPointId) || string.IsNullOrWhiteSpace(accessPointType))
            {
                return AccessState.WrongAccessPoint;
            }

            if (checkBlock && user.IsBlocked)
            {
                return AccessState.UserBlocked;
            }

            if (checkDates)
            {
                DateTime curTime = DateTime.Now;

                if (curTime < user.Begin)
                {
                    return AccessState.DateHasNotCome;
                }

                // An unset Expired, either null or DateTime.MinValue, means that no expiry date is
                // applied.
                if (user.Expired != null && user.Expired != DateTime.MinValue && curTime > user.Expired)
                {
                    return AccessState.CardExpired;
                }
            }

            var state = getAccessStateByLevelList(user, accessPointId, accessPointType);

            // если права есть, проверяем APB
            if (state == AccessState.AccessAllowed && user.IsApb && !string.IsNullOrWhiteSpace(apbAreaID) &&
                user.AreaID == apbAreaID)
            {
                // Only an allowed result is turned into Antipassback: an IsApb user whose AreaID
                // already equals the requested area, for example both "A", is refused. An empty
                // apbAreaID skips this check.
                return AccessState.Antipassback;
            }

            return state;
        }

        /// <summary>
        /// NEVER outranks ALWAYS because it is tested first. Otherwise every user level whose id is
        /// found in IntellectLevels is evaluated in turn, and ids missing from IntellectLevels are
        /// skipped.
        /// </summary>
        private static AccessState getAccessStateByLevelList(User user, string accessPointId, string accessPointType)
        {
            // если есть правило НИКОГДА - запретить
            if (user.IsNeverLevel)
            {
                return AccessState.NeverLevel;
            }

            // если есть правило ВСЕГДА - пускать в любое время
            if (user.IsAlwaysLevel)
            {
                return AccessState.AccessAllowed;
            }

            // проверяем разрешали ли доступ по запрашиваемой точке
            bool accessPointAllowed = false;
            // Stays null if none of the user's levels is found, which ends in WrongLevel. It is
            // overwritten by each evaluated level. Example: L1 lists the point but denies by time,
            // and L2 does not list it. The result is then L2's status, not L1's.
            AccessState? accessState = null;

            // для каждого допуска входительно словаря допусков карты
            foreach (var user_level_info in user.Levels)
            {
                // если допуск есть в списке допусков
                Level level;
                if (SprParser.Get().IntellectLevels.TryGetValue(user_level_info.Id, out level))
                {
                    // и разрешен проход через текущую точку
                    if (level.AccessPoints.Any(ap => ap.Id == accessPointId && ap.Type == accessPointType))
                    {
                        // Once set, this flag is never reset, so one level that lists this exact
                        // id and type pair is enough for it.
                        accessPointAllowed = true;
                    }

                    // проверяем допуск на валидность (дата и временные интервалы)
                    accessState = level.CheckAccessState(accessPointId, accessPointType, user_level_info);

                    // если допуск валидный, завершаем цикл перебора допусков, проверка пройдена
                    if (accessState == AccessState.AccessAllowed)
                    {
                        // The first level that grants access ends the search, so later levels are
                        // not evaluated.
                        return AccessState.AccessAllowed;
                    }
                }
            }

            // если доступа нет по запрашиваемой точке - возвращаем специальный
            // статус
            if (!(accessState.HasValue && accessPointAllowed))
            {
                // не удалось получить допуск
                return AccessState.WrongLevel;
            }
            
            // если не пустили - возвращаем последний полученный статус    
            return accessState.Value;

        }
    }
}
