/*
 * Represents a work schedule that points to one WTScheme and to a list of CoreRegion objects. It
 * is built either from a nine-column row, looking up its scheme in a given list and its regions in
 * a map keyed by schedule id, or from a message, resolving both against the Storage. A scheme id
 * that cannot be resolved leaves the scheme null, and unresolved region ids are dropped.
 * GetDatabaseParams writes the scheme id, or an empty string when there is none, and fills a
 * "REGION" table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.account_manager_run.Properties;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
	internal class WTSchedule : StorageObject, ICloneable
	{
		#region Static Constructors

		internal static WTSchedule Parse(List<string> values, IEnumerable<WTScheme> allSchemes,
			Dictionary<string, List<CoreRegion>> scheduleToRegions)
		{
			WTSchedule res = null;
			// Rows not exactly 9 columns give null.
			if (values.Count == 9)
			{
				// Columns are 0 core id, 2 name, 3 day border, 4 flags, 5 guid, 6 max absence, 7
				// scheme id and 8 holidays (only 1 means true). A scheme id with no match in
				// allSchemes gives a null Scheme.
				string schemeId = values[7];
				res = new WTSchedule(
					values[0],
					values[2],
					CoreUtils.ParseDate(values[3]),
					CoreUtils.ParseInt(values[6]),
					allSchemes.FirstOrDefault(sch => sch.CoreId == schemeId),
					(CoreUtils.ParseInt(values[8])) == 1,
					CoreUtils.ParseGuid(values[5]),
					CoreUtils.ParseInt(values[4]));

				if (scheduleToRegions.ContainsKey(res.CoreId))
				{
					// The list from the map is assigned as is, so this schedule shares it with the
					// map and with any other holder.
					res.Regions = scheduleToRegions[res.CoreId];
				}
			}

			return res;
		}

		#endregion // Static Constructors

		#region Database Contact

		private static List<CoreRegion> parseRegions(Msg message, Storage storage)
		{
			List<CoreRegion> list = new List<CoreRegion>();

			int count = message.GetParamAsInt32(string.Format("{0}.{1}.count", "REGION", "region_id"));
			for (int i = 0; i < count; i++)
			{
				string regionId = Utils.GetTableParam(message, "REGION", "region_id", i);
				// Blank ids and ids missing from storage.Regions are skipped without notice, so
				// the result can be shorter than count.
				CoreRegion region = string.IsNullOrWhiteSpace(regionId) ? null : storage.Regions.FirstOrDefault(r => r.CoreId == regionId);
				if (region != null)
				{
					list.Add(region);
				}
			}

			return list;
		}

		internal static WTSchedule Parse(Msg message, Storage storage)
		{
			string coreId = message.GetParam("objid");
			string schemeId = message.GetParam("scheme_id");
			return new WTSchedule(
				coreId,
				message.GetParam("name"),
				CoreUtils.ParseDate(message.GetParam("day_border")),
				message.GetParamAsInt32("max_absence"),
				string.IsNullOrWhiteSpace(schemeId) ? null : storage.WTSchemes.FirstOrDefault(s => s.CoreId == schemeId),
				message.GetParamAsInt32("with_holiday") == 1,
				CoreUtils.GetGuidFromMessage(message, "guid"),
				message.GetParamAsInt32("flags"))
			{
				Regions = parseRegions(message, storage)
			};
		}

		internal override void Update(Msg updatedParams, Storage storage)
		{
			base.Update(updatedParams, storage);

			MaxAbscence = updatedParams.GetParamAsInt32("max_absence");
			Holidays = updatedParams.GetParamAsInt32("with_holiday") == 1;
			DayBorder = CoreUtils.ParseDate(updatedParams.GetParam("day_border"));
			Regions = parseRegions(updatedParams, storage);
			string schemeId = updatedParams.GetParam("scheme_id");
			// The scheme is resolved against the storage's current WTSchemes; a blank or unknown
			// id clears it to null.
			Scheme = string.IsNullOrWhiteSpace(schemeId) ? null : storage.WTSchemes.FirstOrDefault(s => s.CoreId == schemeId);
		}

		internal override Dictionary<string, object> GetDatabaseParams()
		{
			Dictionary<string, object> ret = new Dictionary<string, object>
			{
				{ "guid", CoreGuid.ToString("B") },
				{ "day_border", DayBorder.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT) },
				{ "max_absence", MaxAbscence },
				{ "with_holiday", Holidays ? 1 : 0 },
				{ "scheme_id", Scheme == null ? string.Empty : Scheme.CoreId },
				{ "name", Name },
				{ "flags", CoreFlags },
			};

			// Each region writes one region_id row, in list order.
			Utils.SetTableCounts(ref ret, "REGION", Regions.Count, "region_id");
			for (int i = 0; i < Regions.Count; i++)
			{
				Utils.SetTableParam(ref ret, "REGION", "region_id", i, Regions[i].CoreId);
			}

			return ret;
		}

		#endregion // Database Contact

		#region Data Views

		internal int MaxAbscence { get; set; }

		internal DateTime DayBorder { get; set; }

		internal bool Holidays { get; set; }

		internal WTScheme Scheme { get; set; }

		internal List<CoreRegion> Regions { get; private set; }

		#endregion // Data Views

		#region Static Constructors

		internal static WTSchedule Create(string name)
		{
			// A new schedule has today's date at midnight as its day border, a max absence of 0,
			// no scheme and holidays off.
			return new WTSchedule(string.Empty, name, DateTime.Now.Date, 0, null, false, Guid.NewGuid());
		}

		private WTSchedule(string coreId, string name, DateTime dayBorder, int maxAbscence, WTScheme scheme, bool holidays, Guid guid, int flags = 0)
			: base("WORK_SCHEDULE", coreId, guid, Resources.WTScheduleCaption)
		{
			Name = name;
			CoreFlags = flags;
			MaxAbscence = maxAbscence;
			DayBorder = dayBorder;
			Scheme = scheme;
			Holidays = holidays;
			Regions = new List<CoreRegion>();
		}

		#endregion // Static Constructors

		#region Data Interaction

		internal override bool IsAccessibleForUser()
		{
			return true;
		}

		public object Clone()
		{
			// Regions is copied into a new list, but the CoreRegion objects and the Scheme are
			// shared with the original.
			return new WTSchedule(CoreId, Name, DayBorder, MaxAbscence, Scheme, Holidays, CoreGuid, CoreFlags) { Regions = new List<CoreRegion>(Regions) };
		}

		#endregion // Data Interaction
	}
}
