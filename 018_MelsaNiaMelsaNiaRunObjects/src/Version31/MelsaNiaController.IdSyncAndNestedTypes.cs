/*
 * Brings the database's time zone and access level rows in line with what SprParser currently
 * holds. Each pass reads the stored ids with their hash codes and keeps the fixed ALWAYS_NUMBER
 * and NEVER_NUMBER rows out of the comparison, inserting them when they are absent. It then
 * deletes ids no longer wanted, updates ids whose stored hash differs from the one HashCodesCache
 * computes, and inserts ids the database lacks. Both passes call checkEvents on every item,
 * sharing one timestamp across the pass. The nested classes hold per-request state, batches of SQL
 * text and a three-way wait result.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.Version31.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version31 {
    public partial class MelsaNiaController : IVersionSpecific {
        /// <summary>
        /// Timezone pass. The same _disable_level_sync flag turns off both passes. Example: stored
        /// {1, 2, 5} and wanted {2, 3} deletes 1 and 5, compares hash codes for 2 and inserts 3.
        /// </summary>
        private void dbSyncTimezoneIds() {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            DateTime lastKeepAliveTime = DateTime.Now;
            // Maps each stored id to its stored hash code. The two fixed rows are removed from
            // this map below, so they never land in idsToDelete.
            Dictionary<int, int> currentIds = dbReadIds("axxTimezone");

            if (currentIds.ContainsKey(ALWAYS_NUMBER))
                currentIds.Remove(ALWAYS_NUMBER);
            else
                insertAlwaysTimezone();

            if (currentIds.ContainsKey(NEVER_NUMBER))
                currentIds.Remove(NEVER_NUMBER);
            else
                insertNeverTimezone();

            // A copy of the wanted time zones, so the id sets below all come from one snapshot.
            IDictionary<int, Timezone> neededTimezones = SprParser.Get().IntellectTimeZones.ToDictionary(
                (entry) => entry.Key,
                (entry) => entry.Value);

            HashSet<int> neededIds = new HashSet<int>(neededTimezones.Select(tz => tz.Key));

            HashSet<int> idsToDelete = new HashSet<int>(currentIds.Keys);
            idsToDelete.ExceptWith(neededIds);

            foreach (int id in idsToDelete) {
                dbDeleteTimezone(id);
                checkEvents(ref lastKeepAliveTime);
            }

            // Ids present on both sides are rewritten only when the stored hash differs from the
            // freshly computed one.
            foreach (int id in neededIds.Intersect(currentIds.Keys)) {
                checkEvents(ref lastKeepAliveTime);

                int currentHashCode = currentIds[id];
                int neededHashCode;

                // When no hash code can be computed for a time zone, it is logged and left as it
                // is rather than updated.
                if (!HashCodesCache.Get().GetHashCodeForTimezone(neededTimezones[id], out neededHashCode)) {
                    Program.Log.WarnFormat("Operator removed timezone during synchronization. Timezone: {0}", id);
                    continue;
                }

                if (currentHashCode != neededHashCode) {
                    dbUpdateTimezone(SprParser.Get().IntellectTimeZones[id]);
                    Program.Log.DebugFormat("Timezone {0} was updated", id);
                }
                else
                    Program.Log.DebugFormat("Timezone {0} is correct", id);
            }

            // neededIds is reused here. Once the stored ids are removed, it holds only the ids to
            // insert. Each id is looked up again in the live dictionary and skipped if it has
            // gone.
            neededIds.ExceptWith(currentIds.Keys);
            foreach (int id in neededIds) {
                checkEvents(ref lastKeepAliveTime);

                Timezone tz;
                if (SprParser.Get().IntellectTimeZones.TryGetValue(id, out tz))
                    dbInsertTimezone(tz);
            }
        }

        /// <summary>
        /// Same steps as the timezone pass, applied to access levels, except that checkEvents runs
        /// before each delete rather than after it.
        /// </summary>
        private void dbSyncLevelIds() {
            if (_dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
                return;

            DateTime lastKeepAliveTime = DateTime.Now;
            Dictionary<int, int> currentIds = dbReadIds("axxAccessLevel");

            if (currentIds.ContainsKey(ALWAYS_NUMBER))
                currentIds.Remove(ALWAYS_NUMBER);
            else
                insertEverywhereLevel();

            if (currentIds.ContainsKey(NEVER_NUMBER))
                currentIds.Remove(NEVER_NUMBER);
            else
                insertNowhereLevel();

            IDictionary<int, Level> neededLevels = SprParser.Get().IntellectLevels.ToDictionary(
                (entry) => entry.Key,
                (entry) => entry.Value);

            HashSet<int> neededIds = new HashSet<int>(neededLevels.Select(tz => tz.Key));

            HashSet<int> idsToDelete = new HashSet<int>(currentIds.Keys);
            idsToDelete.ExceptWith(neededIds);

            foreach (int id in idsToDelete) {
                checkEvents(ref lastKeepAliveTime);
                dbDeleteLevel(id);
            }

            foreach (int id in neededIds.Intersect(currentIds.Keys)) {
                checkEvents(ref lastKeepAliveTime);

                int currentHashCode = currentIds[id];
                int neededHashCode;

                if (!HashCodesCache.Get().GetHashCodeForLevel(neededLevels[id], out neededHashCode)) {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", id);
                    continue;
                }

                if (currentHashCode != neededHashCode) {
                    dbUpdateLevel(SprParser.Get().IntellectLevels[id]);
                    Program.Log.DebugFormat("Level {0} was updated", id);
                }
                else
                    Program.Log.DebugFormat("Level {0} is correct", id);
            }

            neededIds.ExceptWith(currentIds.Keys);
            foreach (int id in neededIds) {
                checkEvents(ref lastKeepAliveTime);

                Level level;
                if (SprParser.Get().IntellectLevels.TryGetValue(id, out level))
                    dbInsertLevel(level);
            }
        }

        /// <summary>
        /// Mutable holder for one access request. Every field starts at its default, so EventId,
        /// Reader and User stay null until set.
        /// </summary>
        private class AccessRequestStruct {
            internal byte[] EventId = null;
            internal BaseReader Reader = null;
            internal User User = null;
            internal int Trial = 0;
            internal ulong Card = 0;
            internal ulong FacilityCode = 0;
            internal int PinReaderNumber;
            internal bool SuspeciousBehavior = false;
        }

        /// <summary>
        /// SQL strings for one user. Both lists are created in the constructor and have private
        /// setters, so callers can append to them but can't replace them.
        /// </summary>
        private class UserSql {
            internal UserSql() {
                InsertKdCards = new List<string>();
                InsertAxxPersonToAccessLevel = new List<string>();
            }

            internal string DeleteId { get; set; }
            internal string InsertAxxPerson { get; set; }
            internal List<string> InsertKdCards { get; private set; }
            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
        }

        /// <summary>
        /// Unlike UserSql, this class leaves InsertIntervals null until a caller assigns a list.
        /// </summary>
        private class TimezoneSql {
            internal TimezoneSql() { }

            internal int Number { get; set; }
            internal List<string> InsertIntervals { get; set; }
            internal string UpdateHashCode { get; set; }
        }

        /// <summary>
        /// InsertAccessLevelItems is null until a caller assigns a list, as in TimezoneSql.
        /// </summary>
        private class LevelSql {
            internal LevelSql() { }

            internal int Number { get; set; }
            internal List<string> InsertAccessLevelItems { get; set; }
            internal string UpdateHashCode { get; set; }
        }

        /// <summary>
        /// Three outcomes, so a timeout can be told apart from a failure.
        /// </summary>
        private enum UpdateAndWaitResult {
            Timeout,
            Success,
            Failure
        }
    }
}
