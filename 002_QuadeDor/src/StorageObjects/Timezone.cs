/*
 * Represents a time zone kept in a folder, together with its list of intervals. It is built from a
 * six-value row, taking its intervals from an already parsed list whose zone id matches. It can
 * also be built from a message whose INTERVAL.* keys carry an index. GetDatabaseParams writes
 * those same keys back with their counts. The zone is valid only if the base check passes and
 * every interval is valid. The shared Always and Never zones use ids "*" and "-".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor;
using QuadeDor.account_manager_run;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    internal class Timezone : ObjectWithFolder
    {
        internal static Timezone Parse(List<string> values, IEnumerable<TimeZoneInterval> allIntervals)
        {
            Timezone result = null;
            // Only a six-value row is parsed. Columns 0, 2, 3, 4 and 5 hold the id, guid, flags,
            // name and folder guid.
            if (values.Count == 6)
            {
                result = new Timezone(values[0], values[4], CoreUtils.ParseGuid(values[2]), CoreUtils.ParseGuid(values[5]),
                                      CoreUtils.ParseInt(values[3], 0));
                // Intervals are matched by TimeZoneId, so interval rows must be parsed before zone
                // rows.
                result.Intervals = allIntervals.Where(tzi => tzi.TimeZoneId == result.CoreId).ToList();
            }
            return result;
        }

        private static List<TimeZoneInterval> parseIntervals(string coreId, Msg message)
        {
            var result = new List<TimeZoneInterval>();
            // Only the days count is read; the time1 and time2 counts are ignored. A count of 0
            // gives an empty list.
            int count = message.GetParamAsInt32("INTERVAL.days.count");
            for (int i = 0; i < count; i++)
            {
                // Each interval takes this zone's id, so intervals parsed with an empty objid are
                // marked invalid.
                TimeZoneInterval tzi = TimeZoneInterval.Parse(
                                          coreId,
                                          message.GetParam(string.Format("INTERVAL.days.{0}", i)),
                                          message.GetParam(string.Format("INTERVAL.time1.{0}", i)),
                                          message.GetParam(string.Format("INTERVAL.time2.{0}", i)));
                result.Add(tzi);
            }
            return result;
        }

        internal static Timezone Parse(Msg message, Storage storage)
        {
			var coreId = message.GetParam("objid");
			var timeZone = new Timezone(coreId, message.GetParam("name"),
                              CoreUtils.GetGuidFromMessage(message, "guid"), CoreUtils.GetGuidFromMessage(message, "am_folder_guid"),
                              message.GetParamAsInt32("flags"))
            {
                Intervals = parseIntervals(coreId, message)
            };
            return timeZone;
		}

        internal override void Update(Msg updatedParams, Storage storage)
        {
            base.Update(updatedParams, storage);
            // Update replaces the intervals as a whole and keeps none of the old ones.
            Intervals = parseIntervals(CoreId, updatedParams);
        }

        internal override Dictionary<string, object> GetDatabaseParams()
        {
            var result = new Dictionary<string, object>
            { 
				{"guid", CoreGuid.ToString ("B")},
                {"am_folder_guid", FolderGuid.ToString("B")},
                {"name", Name},
                {"flags", CoreFlags}
            };
            // Each interval adds three indexed keys. For example, 2 intervals give days, time1 and
            // time2 keys for indexes 0 and 1, and then all three counts equal 2.
            for (int i = 0; i < Intervals.Count; i++)
            {
                Intervals[i].InjectDatabaseParams(result, i);
            }
            result.Add("INTERVAL.days.count", Intervals.Count);
            result.Add("INTERVAL.time1.count", Intervals.Count);
            result.Add("INTERVAL.time2.count", Intervals.Count);
            return result;
        }

        internal static Timezone Create(string name, Guid fodlerGuid)
        {
            // A new zone has an empty core id, flags 0, a fresh guid and no intervals.
            return new Timezone(string.Empty, name, Guid.NewGuid(), fodlerGuid);
        }

        private Timezone(string coreId, string name, Guid guid, Guid folderGuid, int flags = 0)
            : base("TIME_ZONE", coreId, name, Properties.Resources.TimeZone, guid, folderGuid, flags)
        {
            Intervals = new List<TimeZoneInterval>();
        }

        /// <summary>
        /// Always and Never have empty guids, and each shares the single static interval instance.
        /// </summary>
        internal static Timezone Always = new Timezone("*", Properties.Resources.TimeZoneAlways, Guid.Empty, Guid.Empty)
        {
            Intervals = new List<TimeZoneInterval> { TimeZoneInterval.Always }
        };
        internal static Timezone Never = new Timezone("-", Properties.Resources.TimeZoneNever, Guid.Empty, Guid.Empty)
        {
            Intervals = new List<TimeZoneInterval> { TimeZoneInterval.Never }
        };

        internal override bool IsValid
        {
            // An empty interval list passes the All check, so validity then depends only on the
            // base check.
            get { return base.IsValid && Intervals.All(i => i.IsValid); }
        }

        internal List<TimeZoneInterval> Intervals { get; private set; }

        internal override bool IsAccessibleForUser()
        {
            return CoreSingleton.Get().ATTGDR.IsTimeZoneGuidAccessible(CoreGuid, FolderGuid);
        }

        internal void SetIntervals(IEnumerable<TimeZoneInterval> intervals)
        {
            // Copies the sequence into a new list, with null giving an empty one. The interval
            // objects themselves are shared, not cloned.
            if (intervals != null)
                Intervals = new List<TimeZoneInterval>(intervals);
            else
                Intervals = new List<TimeZoneInterval>();
        }

        public override object Clone()
        {
            // Unlike SetIntervals, Clone copies each interval, so later edits to the clone's
            // intervals do not affect this zone.
            return new Timezone(CoreId, Name, CoreGuid, FolderGuid, CoreFlags){
                Intervals = Intervals.Select(i => i.Clone() as TimeZoneInterval).ToList()
            };
        }
    }
}
