/*
 * Keeps hash codes of timezones, access levels and users so the code can tell cheaply whether a
 * definition's content changed. One shared instance holds three concurrent dictionaries.
 * Initialize fills them from the SprParser collections, and the On*Dynamic methods keep them
 * current as single items are replaced. The GetHashCodeFor* lookups fall back to computing the
 * hash on a miss without storing it. Every hash is built by the same add fold over the fields that
 * matter.
 */
using System;
using System.Collections.Concurrent;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class HashCodesCache
    {
        private static HashCodesCache _instance = new HashCodesCache();
        private readonly ConcurrentDictionary<Timezone, int> _tzToHashCode = new ConcurrentDictionary<Timezone, int>();
        private readonly ConcurrentDictionary<Level, int> _levelToHashCode = new ConcurrentDictionary<Level, int>();
        private readonly ConcurrentDictionary<User, int> _userToHashCode = new ConcurrentDictionary<User, int>();

        private HashCodesCache() { }

        internal static HashCodesCache Get()
        {
            return _instance;
        }

        /// <summary>
        /// Each dictionary is cleared and then refilled. Lookups made between the two steps miss
        /// and fall back to computing the hash, so they still return the correct value.
        /// </summary>
        internal void Initialize()
        {
            _tzToHashCode.Clear();
            foreach (var tzInfo in SprParser.Get().IntellectTimeZones)
            {
                _tzToHashCode[tzInfo.Value] = calcHashCodeForTimezone(tzInfo.Value);
            }

            _levelToHashCode.Clear();
            foreach (var levelInfo in SprParser.Get().IntellectLevels)
            {
                _levelToHashCode[levelInfo.Value] = calcHashCodeForLevel(levelInfo.Value);
            }

            _userToHashCode.Clear();
            foreach (var userInfo in SprParser.Get().IntellectUsers)
            {
                _userToHashCode[userInfo.Value] = calcHashCodeForUser(userInfo.Value);
            }
        }

        /// <summary>
        /// Drops the old entry and adds the new one. A null on either side makes this a pure add or
        /// a pure removal. If newLevel is already a key, TryAdd leaves the existing hash in place.
        /// </summary>
        internal void OnLevelDynamic(Level oldLevel, Level newLevel)
        {
            if (oldLevel != null)
            {
                int hashCode;
                _levelToHashCode.TryRemove(oldLevel, out hashCode);
            }
            if (newLevel != null)
            {
                _levelToHashCode.TryAdd(newLevel, calcHashCodeForLevel(newLevel));
            }
        }

        internal void OnTimezoneDynamic(Timezone oldTz, Timezone newTz)
        {
            if (oldTz != null)
            {
                int hashCode;
                _tzToHashCode.TryRemove(oldTz, out hashCode);
            }
            if (newTz != null)
            {
                _tzToHashCode.TryAdd(newTz, calcHashCodeForTimezone(newTz));
            }
        }

        internal void OnUserDynamic(User oldUser, User newUser)
        {
            if (oldUser != null)
            {
                int hashCode;
                _userToHashCode.TryRemove(oldUser, out hashCode);
            }
            if (newUser != null)
            {
                _userToHashCode.TryAdd(newUser, calcHashCodeForUser(newUser));
            }
        }

        /// <summary>
        /// Always returns true. On a cache miss the hash is computed on the spot but not added to
        /// the cache, so repeated lookups of an unknown timezone recompute it each time.
        /// </summary>
        internal bool GetHashCodeForTimezone(Timezone tz, out int hashCode)
        {
            if (_tzToHashCode.TryGetValue(tz, out hashCode))
            {
                return true;
            }
            hashCode = calcHashCodeForTimezone(tz);
            return true;
        }

        internal bool GetHashCodeForLevel(Level level, out int hashCode)
        {
            if (_levelToHashCode.TryGetValue(level, out hashCode))
            {
                return true;
            }
            hashCode = calcHashCodeForLevel(level);
            return true;
        }

        internal bool GetHashCodeForUser(User user, out int hashCode)
        {
            if (_userToHashCode.TryGetValue(user, out hashCode))
            {
                return true;
            }
            hashCode = calcHashCodeForUser(user);
            return true;
        }

        /// <summary>
        /// Folds one value into the running hash as result * 24 + hash, with null values skipped.
        /// For example, a start of 17 and a value whose hash is 5 give 17 + 17*23 + 5 = 413.
        /// Results above int.MaxValue are folded back through long.GetHashCode, while negative
        /// results are left alone until the final (int) cast keeps the low 32 bits.
        /// </summary>
        private static void add(object str, ref long result)
        {
            if (str == null)
            {
                return;
            }
            result += result * 23 + str.GetHashCode();
            if (result > int.MaxValue)
            {
                result = result.GetHashCode();
            }
        }

        private static int calcHashCodeForLevel(Level level)
        {
            long hashCode = 17;
            add(level.Number, ref hashCode);

            // Access points are folded in enumeration order, so the same points in a different
            // order give a different hash.
            foreach (var accessPoint in level.AccessPoints)
            {
                add(accessPoint.Type, ref hashCode);
                add(accessPoint.Id, ref hashCode);
                add(accessPoint.TimeZone, ref hashCode);
                add(accessPoint.Arm, ref hashCode);
                add(accessPoint.Disarm, ref hashCode);
                add(accessPoint.NotDownload, ref hashCode);
            }
            return (int)hashCode;
        }

        private static int calcHashCodeForTimezone(Timezone tz)
        {
            long hashCode = 17;
            add(tz.Number, ref hashCode);

            foreach (var interval in tz.Intervals)
            {
                add(interval.BeginTime, ref hashCode);
                add(interval.EndTime, ref hashCode);
                add(interval.Day, ref hashCode);
            }
            return (int)hashCode;
        }

        private static int calcHashCodeForUser(User user)
        {
            long hashCode = 17;
            add(user.Id, ref hashCode);
            add(user.PinCode, ref hashCode);

            // Only the two extended parameters "access_mode" and "cyrovex_access_code" take part
            // in the hash, so changes to any other extended parameter leave it unchanged.
            add(user.ExtendedParams["access_mode"], ref hashCode);
            add(user.ExtendedParams["cyrovex_access_code"], ref hashCode);
            add(user.Begin, ref hashCode);
            add(user.Expired, ref hashCode);
            add(user.IsBlocked, ref hashCode);

            foreach (var card in user.Cards)
            {
                add(card.Code, ref hashCode);
                add(card.Facility, ref hashCode);
            }

            // Each level adds "begin;end;id", with an empty slot for a missing Begin or End, and
            // nothing separates one level from the next. A level with neither date and Id 7 adds
            // ";;7". The combined text is then hashed as a single string.
            var levelValuesBuilder = new System.Text.StringBuilder();
            foreach (var level in user.Levels)
            {
                if (level.Begin != null)
                {
                    levelValuesBuilder.Append(level.Begin.Value.ToString());
                }
                levelValuesBuilder.Append(";");
                if (level.End != null)
                {
                    levelValuesBuilder.Append(level.End.Value.ToString());
                }
                levelValuesBuilder.Append(";");
                levelValuesBuilder.Append(level.Id);
            }

            add(levelValuesBuilder.ToString(), ref hashCode);
            return (int)hashCode;

        }
    }
}
