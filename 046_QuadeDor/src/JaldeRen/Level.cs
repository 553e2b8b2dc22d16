/*
 * Holds one access level: a number, a list of access points and named extended parameters. A level
 * is parsed either from a separator-delimited string or from a message with indexed READER
 * parameters. When readerTypes is given, both parsers drop access points whose type is not in it,
 * and both take extended parameter names from the shared SprParser. CheckAccessState then decides,
 * for one reader, whether a user's level grants entry now. It uses that point's time zone: -1
 * always allows, -2 never allows, and any other number is looked up among SprParser's time zones
 * and must be active.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAREREX.Misc;

namespace JaldeRen
{
    /// <summary>
    /// Класс описывает уровень доступа.
    /// </summary>
    internal sealed class Level
    {

        /// <summary>
        /// Only the level number comes before the extended values and access-point groups.
        /// </summary>
        private static readonly int DEFAULT_PARAMS_COUNT = 1;

        internal readonly int Number;
        internal readonly IReadOnlyList<AccessPoint> AccessPoints;
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;
        private Level(int id, List<AccessPoint> settings, Dictionary<string, string> exParams)
        {
            this.Number = id;
            this.AccessPoints = settings;
            this.ExtendedParams = exParams;
        }

        /// <summary>
        /// Maps the time-zone field. "-" gives -2 (never) and "*" gives -1 (always). A number is
        /// kept as parsed. An empty or non-numeric field fails, and the caller then skips that
        /// access point.
        /// </summary>
        private static bool tryGetTimeZone(string timeZoneStr, out int timeZone)
        {
            if (string.IsNullOrEmpty(timeZoneStr))
            {
                timeZone = -1;
                return false;
            }

            if (timeZoneStr == "-")
            {
                timeZone = -2;
                return true;
            }

            if (timeZoneStr == "*")
            {
                timeZone = -1;
                return true;
            }

            return int.TryParse(timeZoneStr, out timeZone);
        }

        /// <summary>
        /// Сконвертировать строку <paramref name="levelString"/> в объект
        /// <see cref="JaldeRen.Level"/> и сохранить в <paramref name="destination"/>.
        /// </summary>
        /// <param name="levelString">Представление объекта в виде строки.</param>
        /// <param name="destination">Объект-назначение.</param>
        /// <returns><c>true</c>, если сконвертировать успешно, иначе <c>false</c>.</returns>
        internal static bool TryParse(string levelString, IReadOnlyList<string> readerTypes, out Level destination)
        {
            destination = null;

            // After the split the layout is: level number, extended values, then six-field groups
            // of type, id, time zone, arm, disarm and not-download.
            var levelattrs = levelString.Split(SeparatorConfig.SEPARATOR2).ToList();
            int lnumber;
            if (levelattrs.Count < DEFAULT_PARAMS_COUNT || !int.TryParse(levelattrs[0], out lnumber))
            {
                return false;
            }

            var extendentParams = new Dictionary<string, string>();

            {
                var extendedNames = SprParser.Get().ExtLevelParams;
                if (extendedNames.Count() > 0)
                {
                    if (levelattrs.Count < extendedNames.Count() + DEFAULT_PARAMS_COUNT)
                    {
                        return false;
                    }
                    foreach (var exName in extendedNames)
                    {
                        // Each extended name's Key is its offset after the number, and Add throws
                        // if two entries share a name. The extended fields are then removed so the
                        // groups start at index 1.
                        extendentParams.Add(exName.Value, levelattrs[DEFAULT_PARAMS_COUNT + exName.Key]);
                    }
                    levelattrs.RemoveRange(1, extendedNames.Count());
                }
            }

            var accessPointsArray = new List<AccessPoint>();

            // Reads groups of six; a trailing incomplete group makes the parse return false.
            if ((levelattrs.Count - 1) % 6 != 0)
            {
                return false;
            }
            // For example, a number followed by R, 12, *, 1, 0, 0 gives one point of type R and id
            // 12, with time zone -1, arm on, and disarm and not-download off. A point with a bad
            // time zone is left out, but the parse still succeeds.
            for (int i = 1; i < levelattrs.Count; i += 6)
            {
                int timezone;
                if (tryGetTimeZone(levelattrs[i + 2], out timezone))
                {
                    if (readerTypes == null || readerTypes.Contains(levelattrs[i]))
                    {
                        // Each flag is true only for the exact text "1".
                        accessPointsArray.Add(new AccessPoint(levelattrs[i], levelattrs[i + 1], timezone, levelattrs[i + 3] == "1", levelattrs[i + 4] == "1", levelattrs[i + 5] == "1"));
                    }
                }
            }

            destination = new Level(lnumber, accessPointsArray, extendentParams);

            return true;

        }

        internal static bool TryParse(Msg sprMessage, IReadOnlyList<string> readerTypes, out Level destination)
        {
            int levnum;
            // In the message form, the level number comes from level, the point count from
            // READER.reader_id.count, and for each index i the READER fields end in .i.
            if (!int.TryParse(sprMessage.GetParam("level"), out levnum))
            {
                destination = null;
                return false;
            }

            var accessPoints = new List<AccessPoint>();
            var accessPointsCnt = sprMessage.GetParamAsInt32("READER.reader_id.count");
            for (int i = 0; i < accessPointsCnt; ++i)
            {
                string accessPointType = sprMessage.GetParam(string.Format("READER.reader_type.{0}", i));
                // Entries with a blank type are skipped before the readerTypes filter.
                if (!string.IsNullOrWhiteSpace(accessPointType))
                {
                    if (readerTypes == null || readerTypes.Contains(accessPointType))
                    {
                        var timeZoneStr = sprMessage.GetParam(string.Format("READER.time_zone.{0}", i));
                        // Unlike the string form, an empty time zone here means -2 (never) rather
                        // than dropping the point. Arm and disarm are set by "*" rather than "1".
                        int tznum = (timeZoneStr == "" || timeZoneStr == "-") ? -2 : ((timeZoneStr == "*") ? -1 : (sprMessage.GetParamAsInt32(string.Format("READER.time_zone.{0}", i))));

                        accessPoints.Add(new AccessPoint(accessPointType,
                            sprMessage.GetParam(string.Format("READER.reader_id.{0}", i)),
                            tznum,
                            sprMessage.GetParam(string.Format("READER.arm.{0}", i)) == "*",
                            sprMessage.GetParam(string.Format("READER.disarm.{0}", i)) == "*",
                            sprMessage.GetParam(string.Format("READER.not_download_cards.{0}", i)) == "1"));
                    }
                }
            }

            // Extended values are read from message parameters of the same names and keyed by
            // name.
            destination = new Level(levnum, accessPoints, SprParser.Get().ExtLevelParams.ToDictionary(k => k.Value, v => sprMessage.GetParam(v.Value)));
            return true;
        }

        /// <summary>
        /// One reader entry of a level. TimeZone is either a time-zone number or one of the
        /// SpecialTimezone values.
        /// </summary>
        internal sealed class AccessPoint
        {
            internal readonly string Id;
            internal readonly string Type;
            internal readonly int TimeZone;
            internal readonly bool Arm;
            internal readonly bool Disarm;
            internal readonly bool NotDownload;

            /// <summary>TimeZone values that name no time zone ("*" and "-" of the level).</summary>
            internal enum SpecialTimezone { AlwaysPass = -1, NeverPass = -2 }

            internal AccessPoint(string type, string id, int timeZone, bool arm, bool disarm, bool dnd)
            {
                Id = id; Type = type; TimeZone = timeZone; Arm = arm; Disarm = disarm; NotDownload = dnd;
            }
        }

        /// <summary>
        /// Checks run in order: inactive level info, then the first point matching both id and
        /// type, then its time zone. For example, TimeZone 5 allows entry only if SprParser knows
        /// zone 5 and it is active now; an unknown number gives WrongTimezone.
        /// </summary>
        internal AccessState CheckAccessState(string accessPointId, string accessPointType, User.LevelInfo info)
        {
            if (!info.IsActive) return AccessState.NotActive;

            var accessPointSettings = AccessPoints.FirstOrDefault(ap => ap.Id == accessPointId && ap.Type == accessPointType);

            if (accessPointSettings == null) return AccessState.WrongAccessPoint;

            switch (accessPointSettings.TimeZone)
            {
                case -2: return AccessState.NeverLevel;
                case -1: return AccessState.AccessAllowed;
                default:
                    {
                        Timezone timezone;
                        if (SprParser.Get().IntellectTimeZones.TryGetValue(accessPointSettings.TimeZone, out timezone))
                        {
                            return timezone.IsActive ? AccessState.AccessAllowed : AccessState.WrongTimezone;
                        }
                    }
                    break;
            }

            return AccessState.WrongTimezone; //Fall through.
        }

    }

}
