/*
 * Parses access levels from either a SEPARATOR2-delimited string or a Msg, filtering access points
 * by an optional list of allowed reader types. Each level is a number plus access points, each
 * with a time zone and arm, disarm and not-download flags. Extended fields named in SprParser's
 * ExtLevelParams are collected alongside. CheckAccessState then resolves one access point against
 * a user's level info and the shared time zone table from SprParser.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using DRAREREX.Misc;

namespace JaldeRen
{
    internal sealed class Level
    {
        /// <summary>
        /// Only the level number comes before the extended fields, so an extended setting with Key
        /// k sits at index 1 + k.
        /// </summary>
        private static readonly int DEFAULT_PARAMS_COUNT = 1;

        internal readonly int Number;
        internal readonly IReadOnlyList<AccessPoint> AccessPoints;
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        private Level(int id, List<AccessPoint> settings, Dictionary<string, string> exParams)
        {
            Number = id;
            AccessPoints = settings;
            ExtendedParams = exParams;
        }

        internal sealed class AccessPoint
        {
            internal readonly string Id;
            internal readonly string Type;
            internal readonly int TimeZone;
            internal readonly bool Arm;
            internal readonly bool Disarm;
            internal readonly bool NotDownload;

            internal AccessPoint(string type, string id, int timeZone, bool arm, bool disarm, bool dnd)
            {
                Id = id;
                Type = type;
                TimeZone = timeZone;
                Arm = arm;
                Disarm = disarm;
                NotDownload = dnd;
            }
        }

        /// <summary>
        /// Maps "-" to -2 and "*" to -1 and returns true for both; each assignment inside a
        /// comparison sets the out value and yields true. Empty input sets -1 but returns false,
        /// and a non-numeric string fails int.TryParse, so either way the caller drops that access
        /// point.
        /// </summary>
        private static bool tryGetTimeZone(string timeZoneStr, out int timeZone)
        {
            if (string.IsNullOrEmpty(timeZoneStr))
            {
                timeZone = -1; // * wildcard
                return false;
            }
            return timeZoneStr == "-"
                ? (timeZone = -2) == -2
                : timeZoneStr == "*" ? (timeZone = -1) == -1 : int.TryParse(timeZoneStr, out timeZone);
        }

        /// <summary>
        /// A null readerTypes accepts every reader type, while a list keeps only the types it
        /// contains. A bad level number or missing extended fields fail the whole parse, but a bad
        /// time zone or filtered type only drops that group.
        /// </summary>
        internal static bool TryParse(string levelString, IReadOnlyList<string> readerTypes, out Level destination)
        {
            destination = null;

            var levelParamsSplit = levelString.Split(SeparatorConfig.SEPARATOR2).ToList();

            int levelNumber;
            if (levelParamsSplit.Count < DEFAULT_PARAMS_COUNT || !int.TryParse(levelParamsSplit[0], out levelNumber))
            {
                return false;
            }

            var extendedParams = new Dictionary<string, string>();
            var extendedParamsSettings = SprParser.Get().ExtLevelParams;

            if (extendedParamsSettings.Count() > 0)
            {
                if (levelParamsSplit.Count < extendedParamsSettings.Count() + DEFAULT_PARAMS_COUNT)
                {
                    return false;
                }

                foreach (var settings in extendedParamsSettings)
                {
                    extendedParams.Add(settings.Value, levelParamsSplit[DEFAULT_PARAMS_COUNT + settings.Key]);
                }

                // Removing the extended fields leaves the level number at index 0 and the access
                // point groups starting at index 1, which the group loop below relies on.
                levelParamsSplit.RemoveRange(1, extendedParamsSettings.Count());
            }

            var accessPoints = new List<AccessPoint>();
            // Each group is type, id, timezone, arm, disarm and not-download. A trailing
            // incomplete group makes the parse return false.
            if ((levelParamsSplit.Count - 1) % 6 != 0)
            {
                return false;
            }
            // With 13 fields, (13 - 1) % 6 is 0 and groups start at indexes 1 and 7. Within a
            // group, +2 is the time zone and +3, +4 and +5 are flags that are true only for "1".
            for (int readerIndex = 1; readerIndex < levelParamsSplit.Count; readerIndex += 6)
            {
                int timeZone;
                if (tryGetTimeZone(levelParamsSplit[readerIndex + 2], out timeZone)
                    && (readerTypes == null || readerTypes.Contains(levelParamsSplit[readerIndex])))
                {
                    accessPoints.Add(new AccessPoint(levelParamsSplit[readerIndex], levelParamsSplit[readerIndex + 1],
                        timeZone, levelParamsSplit[readerIndex + 3] == "1", levelParamsSplit[readerIndex + 4] == "1",
                        levelParamsSplit[readerIndex + 5] == "1"));
                }
            }

            destination = new Level(levelNumber, accessPoints, extendedParams);

            return true;
        }

        /// <summary>
        /// Encodings differ from the string path: an empty or "-" time zone becomes -2 instead of
        /// dropping the point, and arm and disarm are true for "*" rather than "1". Readers with a
        /// blank type are skipped.
        /// </summary>
        internal static bool TryParse(Msg sprMessage, IReadOnlyList<string> readerTypes, out Level destination)
        {
            int levelNumber;
            if (!int.TryParse(sprMessage.GetParam("level"), out levelNumber))
            {
                destination = null;
                return false;
            }

            var accessPoints = new List<AccessPoint>();
            var readersCount = sprMessage.GetParamAsInt32("READER.reader_id.count");

            for (int readerIndex = 0; readerIndex < readersCount; readerIndex++)
            {
                string readerType = sprMessage.GetParam(string.Format("READER.reader_type.{0}", readerIndex));
                if (!string.IsNullOrWhiteSpace(readerType)
                    && (readerTypes == null || readerTypes.Contains(readerType)))
                {
                    int timeZone;
                    var converterStrTimeZone = sprMessage.GetParam(string.Format("READER.time_zone.{0}", readerIndex));
                    switch (converterStrTimeZone)
                    {
                        case "":
                        case "-": timeZone = -2; break;
                        case "*": timeZone = -1; break;
                        default: timeZone = sprMessage.GetParamAsInt32(string.Format("READER.time_zone.{0}", readerIndex)); break;
                    }
                    accessPoints.Add(new AccessPoint(readerType, sprMessage.GetParam(string.Format("READER.reader_id.{0}", readerIndex)),
                        timeZone, sprMessage.GetParam(string.Format("READER.arm.{0}", readerIndex)) == "*",
                        sprMessage.GetParam(string.Format("READER.disarm.{0}", readerIndex)) == "*",
                        sprMessage.GetParam(string.Format("READER.not_download_cards.{0}", readerIndex)) == "1"));
                }
            }

            // Each extended value is read by the setting's name; ToDictionary throws if two
            // settings share a name.
            var extendedParams = SprParser.Get().ExtLevelParams.ToDictionary(k => k.Value,
                    v => sprMessage.GetParam(v.Value));

            destination = new Level(levelNumber, accessPoints, extendedParams);
            return true;
        }

        /// <summary>
        /// Checks run in order: an inactive level info returns first, then the first access point
        /// matching both id and type is required, then its time zone decides. -2 gives NeverLevel
        /// and -1 allows access. Any other number must exist in IntellectTimeZones and be active at
        /// the current local time, otherwise the result is WrongTimezone.
        /// </summary>
        internal AccessState CheckAccessState(string accessPointId, string accessPointType, User.LevelInfo info)
        {
            if (!info.IsActive)
            {
                return AccessState.NotActive;
            }

            var accessPoint = AccessPoints.FirstOrDefault(ap => ap.Id == accessPointId && ap.Type == accessPointType);
            if (accessPoint == null)
            {
                return AccessState.WrongAccessPoint;
            }

            var tzId = accessPoint.TimeZone;

            switch (tzId)
            {
                case -2:
                    {
                        return AccessState.NeverLevel;
                    }
                case -1:
                    {
                        return AccessState.AccessAllowed;
                    }
                default:
                    {
                        Timezone tz;
                        return SprParser.Get().IntellectTimeZones.TryGetValue(tzId, out tz)
                                   ? (tz.IsActive ? AccessState.AccessAllowed : AccessState.WrongTimezone)
                                   : AccessState.WrongTimezone;
                    }
            }
        }
    }
}
