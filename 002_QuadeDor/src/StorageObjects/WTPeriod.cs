/*
 * Models a work period as a list of time intervals. WTPeriodInterval holds a start and end time, a
 * lunch flag and a next-day mode, computes its length in seconds, and records whether the text it
 * was parsed from was well-formed. A WTPeriod gets its intervals in one of two ways: it filters a
 * shared interval list by PeriodId when parsed from a row, or it reads the "INTERVAL" table when
 * parsed from a message. GetDatabaseParams writes the intervals back into that same table together
 * with its counts. A period counts as valid only when the base check passes and every interval is
 * valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.account_manager_run.Properties;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
	internal class WTPeriodInterval : ICloneable
	{
		#region Default Values

		/// <summary>
		/// Despite its name this is a one-day TimeSpan; Duration turns it into 86400 seconds
		/// through TotalSeconds.
		/// </summary>
		private static readonly TimeSpan SECONDS_IN_A_DAY = new TimeSpan(1, 0, 0, 0);

		#endregion // Default Values

		internal readonly string PeriodId;

		#region Static Constructors

		internal static WTPeriodInterval Create(string periodId)
		{
			// The default interval runs from 08:00 to 18:00 on 1900-01-01, on the same day, and is
			// not lunch. IsValid is not set here, so it stays false.
			return new WTPeriodInterval(periodId,
				new DateTime(1900, 1, 1, 8, 0, 0),
				new DateTime(1900, 1, 1, 18, 0, 0),
				PeriodNextDay.No,
				false);
		}

		#endregion // Static Constructors

		#region Data Views

		internal DateTime StartTime { get; set; }
		internal DateTime EndTime { get; set; }
		internal bool IsLunch { get; set; }
		internal PeriodNextDay NextDay { get; set; }

		/// <summary>
		/// This is set only by the two Parse methods and by Clone; any other instance has false.
		/// </summary>
		internal bool IsValid { get; private set; }

		#endregion // Data Views

		#region Calculated

		internal static string GetNextDayTypeName(PeriodNextDay nextDay)
		{
			switch (nextDay)
			{
				case PeriodNextDay.No:
					return Resources.GUICustomValueBoolFalse;
				case PeriodNextDay.Yes:
					return Resources.GUICustomValueBoolTrue;
				case PeriodNextDay.Cross:
					return Resources.WTPeriodDayJump;
			}
			return string.Empty;
		}

		internal string GetNextDayTypeName()
		{
			return GetNextDayTypeName(NextDay);
		}

		/// <summary>
		/// Returns false, changing nothing, when the new time of day equals the current one; the
		/// date part is ignored. After the change, a start later than the end forces Cross, and a
		/// Cross that is no longer inverted drops back to No, while Yes is left alone. Example:
		/// with start 22:00, setting end to 06:00 gives Cross.
		/// </summary>
		internal bool ChangeTime(bool isStartTime, DateTime time)
		{
			if ((isStartTime ? StartTime : EndTime).TimeOfDay == time.TimeOfDay)
			{
				return false;
			}

			if (isStartTime)
			{
				StartTime = time;
			}
			else
			{
				EndTime = time;
			}

			if (StartTime.TimeOfDay > EndTime.TimeOfDay)
			{
				NextDay = PeriodNextDay.Cross;
			}
			else if (NextDay == PeriodNextDay.Cross)
			{
				NextDay = PeriodNextDay.No;
			}

			return true;
		}

		/// <summary>
		/// Gives the length in seconds according to NextDay. No gives end minus start, or 0 if the
		/// end is earlier. Yes adds a full day, so 08:00–18:00 gives 86400 − 28800 + 64800 =
		/// 122400. Cross wraps past midnight, so 22:00–06:00 gives 86400 − 79200 + 21600 = 28800; a
		/// Cross interval whose end is after its start gives 0.
		/// </summary>
		internal double Duration
		{
			get
			{
				switch (NextDay)
				{
					case PeriodNextDay.No:
						return EndTime.TimeOfDay < StartTime.TimeOfDay ? 0 : (EndTime.TimeOfDay - StartTime.TimeOfDay).TotalSeconds;

					case PeriodNextDay.Yes:
						return EndTime.TimeOfDay < StartTime.TimeOfDay ? 0 : (SECONDS_IN_A_DAY - StartTime.TimeOfDay + EndTime.TimeOfDay).TotalSeconds;

					case PeriodNextDay.Cross:
						return EndTime.TimeOfDay > StartTime.TimeOfDay ? 0 : (SECONDS_IN_A_DAY - StartTime.TimeOfDay + EndTime.TimeOfDay).TotalSeconds;
				}
				// This is reached only for NextDay values outside the three cases above.
				return 0;
			}
		}

		#endregion // Calculated

		#region Database Contact

		private WTPeriodInterval(string periodId, DateTime beginTime, DateTime endTime, PeriodNextDay nextDay, bool isLunch)
		{
			PeriodId = periodId;

			StartTime = beginTime;
			EndTime = endTime;
			IsLunch = isLunch;
			NextDay = nextDay;
		}

		/// <summary>
		/// Builds the interval even from bad input and reports problems through IsValid. A blank
		/// period id or a time equal to DateTime.MinValue makes it invalid. A next-day value that
		/// is not an integer, or not a defined enum value, becomes No and marks it invalid. For the
		/// lunch flag, any integer is valid and only 1 means lunch, while a non-integer marks it
		/// invalid.
		/// </summary>
		internal static WTPeriodInterval Parse(string periodId, string beginTimeString, string endTimeString, string nextDay, string isLunch)
		{
			DateTime beginTime = CoreUtils.ParseDate(beginTimeString);
			DateTime endTime = CoreUtils.ParseDate(endTimeString);

			bool isValid = !string.IsNullOrWhiteSpace(periodId);
			isValid &= beginTime != DateTime.MinValue;
			isValid &= endTime != DateTime.MinValue;

			PeriodNextDay nextDayType;
			int nextDayTypeInt;
			if (int.TryParse(nextDay, out nextDayTypeInt) && Enum.IsDefined(typeof(PeriodNextDay), nextDayTypeInt))
			{
				nextDayType = (PeriodNextDay)nextDayTypeInt;
			}
			else
			{
				nextDayType = PeriodNextDay.No;
				isValid = false;
			}

			int temp;
			bool isLunchValue;
			if (int.TryParse(isLunch, out temp))
			{
				isLunchValue = temp == 1;
			}
			else
			{
				isLunchValue = false;
				isValid = false;
			}

			return new WTPeriodInterval(periodId, beginTime, endTime, nextDayType, isLunchValue)
			{
				IsValid = isValid
			};
		}

		/// <summary>
		/// Writes this interval as row index of the "INTERVAL" table, with wpi_id always 0. The row
		/// counts are set afterwards by WTPeriod.GetDatabaseParams.
		/// </summary>
		internal void InjectDatabaseParams(Dictionary<string, object> prms, int index)
		{
			Utils.SetTableParam(ref prms, "INTERVAL", "begin_time", index
				, StartTime.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
			Utils.SetTableParam(ref prms, "INTERVAL", "end_time", index
				, EndTime.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
			Utils.SetTableParam(ref prms, "INTERVAL", "is_lunch", index
				, IsLunch ? 1 : 0);
			Utils.SetTableParam(ref prms, "INTERVAL", "next_day", index
				, (int)NextDay);
			Utils.SetTableParam(ref prms, "INTERVAL", "wpi_id", index
				, 0);
		}

		/// <summary>
		/// Reads an eight-column row: 0 begin, 1 end, 4 lunch (only 1 means lunch), 5 period id and
		/// 6 next day. Columns 2, 3 and 7 are not read. An undefined next-day value becomes the
		/// enum default. Rows of any other length return null, and a parsed row is always marked
		/// valid.
		/// </summary>
		internal static WTPeriodInterval Parse(List<string> values)
		{
			WTPeriodInterval res = null;
			if (values.Count == 8)
			{
				int nextDayType = CoreUtils.ParseInt(values[6]);
				PeriodNextDay nextDay = Enum.IsDefined(typeof(PeriodNextDay), nextDayType) ? (PeriodNextDay)nextDayType : default(PeriodNextDay);

				res = new WTPeriodInterval(values[5],
					CoreUtils.ParseDate(values[0])
					, CoreUtils.ParseDate(values[1])
					, nextDay
					, (CoreUtils.ParseInt(values[4])) == 1)

					{IsValid = true};
			}

			return res;
		}

		#endregion // Database Contact

		#region Data Interaction

		/// <summary>
		/// Copies values; IsValid is carried over to the clone.
		/// </summary>
		public object Clone()
		{
			return new WTPeriodInterval(PeriodId, StartTime, EndTime, NextDay, IsLunch) { IsValid = IsValid };
		}

		#endregion // Data Interaction
	}

	internal class WTPeriod : StorageObject, ICloneable
	{
		#region Static Constructors

		/// <summary>
		/// Columns are 0 core id, 2 name, 5 description, 6 sliding (any non-zero value means true),
		/// 7 sliding time, 3 guid and 4 flags; rows of any other length return null.
		/// </summary>
		internal static WTPeriod Parse(List<string> values, IEnumerable<WTPeriodInterval> allIntervals)
		{
			WTPeriod res = null;
			if (values.Count == 8)
			{
				res = new WTPeriod(values[0],
					values[2],
					values[5],
					(CoreUtils.ParseInt(values[6])) != 0,
					CoreUtils.ParseDate(values[7]),
					CoreUtils.ParseGuid(values[3]),
					CoreUtils.ParseInt(values[4]));

				// The intervals are the same instances as in allIntervals, picked by matching
				// PeriodId; they are not copies.
				res.Intervals = allIntervals.Where(tzi => tzi.PeriodId == res.CoreId).ToList();
			}

			return res;
		}

		#endregion // Static Constructors

		#region Database Contact

		private static List<WTPeriodInterval> parseIntervals(string coreId, Msg message)
		{
			List<WTPeriodInterval> intervals = new List<WTPeriodInterval>();
			// The row count is read from the "INTERVAL.begin_time.count" parameter, and each row
			// is then fetched by index.
			int count = message.GetParamAsInt32(string.Format("{0}.{1}.count", "INTERVAL", "begin_time"));
			for (int i = 0; i < count; i++)
			{
				intervals.Add(WTPeriodInterval.Parse(coreId,
					Utils.GetTableParam(message, "INTERVAL", "begin_time", i),
					Utils.GetTableParam(message, "INTERVAL", "end_time", i),
					Utils.GetTableParam(message, "INTERVAL", "next_day", i),
					Utils.GetTableParam(message, "INTERVAL", "is_lunch", i)));
			}

			return intervals;
		}

		internal static WTPeriod Parse(Msg message, Storage storage)
		{
			string coreId = message.GetParam("objid");
			return new WTPeriod(
				coreId,
				message.GetParam("name"),
				message.GetParam("desc_period"),
				message.GetParam("sliding") == "1",
				CoreUtils.ParseDate(message.GetParam("sliding_value")),
				CoreUtils.GetGuidFromMessage(message, "guid"),
				message.GetParamAsInt32("flags"))
			{
				Intervals = parseIntervals(coreId, message)
			};
		}

		internal override void Update(Msg updatedParams, Storage storage)
		{
			base.Update(updatedParams, storage);

			Description = updatedParams.GetParam("desc_period");
			Sliding = updatedParams.GetParam("sliding") == "1";
			SlidingTime = CoreUtils.ParseDate(updatedParams.GetParam("sliding_value"));
			// The interval list is replaced as a whole from the message, not merged.
			Intervals = parseIntervals(CoreId, updatedParams);
		}

		internal override Dictionary<string, object> GetDatabaseParams()
		{
			Dictionary<string, object> ret = new Dictionary<string, object>
			{
				{ "guid", CoreGuid.ToString("B") },
				{ "desc_period", Description },
				{ "sliding", Sliding ? 1 : 0 },
				{ "sliding_value", SlidingTime.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT) },
				{ "name", Name },
				{ "flags", CoreFlags},
			};

			for (int i = 0; i < Intervals.Count; i++)
			{
				Intervals[i].InjectDatabaseParams(ret, i);
			}

			// The counts also name "is_last", a column that InjectDatabaseParams never writes.
			Utils.SetTableCounts(ref ret, "INTERVAL", Intervals.Count, "begin_time", "end_time",
				"is_last", "is_lunch", "next_day", "wpi_id");

			return ret;
		}

		#endregion // Database Contact

		#region Data Views

		internal bool Sliding { get; set; }
		internal DateTime SlidingTime { get; set; }
		internal string Description { get; set; }
		internal List<WTPeriodInterval> Intervals { get; private set; }

		internal override bool IsValid
		{
			get
			{
				// All is true for an empty list, so a period without intervals depends only on the
				// base check.
				return base.IsValid && Intervals.All(i => i.IsValid);
			}
		}

		#endregion // Data Views

		#region Static Constructors

		internal static WTPeriod Create(string name)
		{
			return new WTPeriod(string.Empty, name, string.Empty, false, DateTime.MinValue, Guid.NewGuid());
		}

		private WTPeriod(string coreId, string name, string description, bool sliding, DateTime slidingTime, Guid guid, int flags = 0)
			: base("WORK_PERIOD", coreId, guid, Resources.WTPeriodCaption)
		{
			Name = name;
			CoreFlags = flags;
			Description = description;
			Sliding = sliding;
			SlidingTime = slidingTime;
			Intervals = new List<WTPeriodInterval>();
		}

		#endregion // Static Constructors

		#region Data Interaction

		internal override bool IsAccessibleForUser()
		{
			return true;
		}

		internal void SetIntervals(IEnumerable<WTPeriodInterval> intervals)
		{
			if (intervals != null)
			{
				// A new list is made, but the interval objects are shared with the caller; null
				// gives an empty list.
				Intervals = new List<WTPeriodInterval>(intervals);
			}
			else
			{
				Intervals = new List<WTPeriodInterval>();
			}
		}

		public object Clone()
		{
			// Unlike SetIntervals, this clones each interval, so edits to the copy's intervals do
			// not reach the original.
			return new WTPeriod(CoreId, Name, Description, Sliding, SlidingTime, CoreGuid, CoreFlags) { Intervals = Intervals.Select(i => i.Clone() as WTPeriodInterval).ToList() };
		}

		#endregion // Data Interaction
	}
}
