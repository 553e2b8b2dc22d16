/*
 * Holds one work-time holiday record with a date, a duration, a holiday type, a name and flags. It
 * can be built from a seven-column row, built from a message, or created blank, and
 * GetDatabaseParams turns it back into a parameter dictionary. Update and the message Parse read
 * the same "ddate", "duration" and "holiday_type" keys that GetDatabaseParams writes, so these
 * three must stay in step.
 */
using System;
using System.Collections.Generic;
using QuadeDor.account_manager_run.Properties;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
	internal class WTHoliday : StorageObject, ICloneable
	{
		#region Static Constructors

		/// <summary>
		/// Columns are 0 core id, 1 name, 2 guid, 3 flags, 4 date, 5 duration and 6 holiday type; a
		/// row of any other length returns null. The constructor takes its arguments in a different
		/// order from the columns.
		/// </summary>
		internal static WTHoliday Parse(List<string> values)
		{
			WTHoliday res = null;
			if (values.Count == 7)
			{
				res = new WTHoliday(
					values[0],
					values[1],
					CoreUtils.ParseDate(values[4]),
					CoreUtils.ParseDate(values[5]),
					(HolidayTypes)CoreUtils.ParseInt(values[6]),
					CoreUtils.ParseGuid(values[2]),
					CoreUtils.ParseInt(values[3]));
			}

			return res;
		}

		#endregion // Static Constructors

		#region Database Contact

		internal static WTHoliday Parse(Msg message, Storage storage)
		{
			return new WTHoliday(
				message.GetParam("objid"),
				message.GetParam("name"),
				CoreUtils.ParseDate(message.GetParam("ddate")),
				CoreUtils.ParseDate(message.GetParam("duration")),
				(HolidayTypes) message.GetParamAsInt32("holiday_type"),
				CoreUtils.GetGuidFromMessage(message, "guid"),
				message.GetParamAsInt32("flags"));
		}

		internal override void Update(Msg updatedParams, Storage storage)
		{
			base.Update(updatedParams, storage);
			// Date, Duration and HolidayType are read here only after base.Update has run.
			Date = CoreUtils.ParseDate(updatedParams.GetParam("ddate"));
			Duration = CoreUtils.ParseDate(updatedParams.GetParam("duration"));
			HolidayType = (HolidayTypes)updatedParams.GetParamAsInt32("holiday_type");
		}

		internal override Dictionary<string, object> GetDatabaseParams()
		{
			return new Dictionary<string, object>
			{
				{ "guid", CoreGuid.ToString("B") },
				{ "ddate", Date.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT) },
				{ "duration", Duration.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT) },
				{ "holiday_type", (int)HolidayType },
				{ "name", Name },
				{ "flags", CoreFlags },
			};
		}

		#endregion // Database Contact

		#region Data Views

		internal DateTime Date { get; set; }
		/// <summary>
		/// Duration is a DateTime rather than a TimeSpan; Create gives it 0001-01-01 08:00, so only
		/// its time of day holds a value there.
		/// </summary>
		internal DateTime Duration { get; set; }
		internal HolidayTypes HolidayType { get; set; }

		#endregion // Data Views

		#region Calculated

		internal string GetHolidayTypeName()
		{
			return GetHolidayTypeName(HolidayType);
		}

		internal static string GetHolidayTypeName(HolidayTypes schemeType)
		{
			switch (schemeType)
			{
				case HolidayTypes.Holiday:
					return Resources.WTHolidayTypeHol;
				case HolidayTypes.PreHoliday:
					return Resources.WTHolidayTypePre;
			}

			return string.Empty;
		}

		#endregion // Calculated

		#region Static Constructors

		internal static WTHoliday Create(string name, DateTime date)
		{
			// A new holiday has an empty core id, an 08:00 duration, the Holiday type, a fresh
			// guid and flags 0.
			return new WTHoliday(string.Empty, name, date, DateTime.MinValue.Date.AddHours(8), HolidayTypes.Holiday, Guid.NewGuid());
		}

		private WTHoliday(string coreId, string name, DateTime date, DateTime duration, HolidayTypes hholidayType, Guid guid, int flags = 0)
			: base("WORK_HOLIDAY", coreId, guid, Resources.WTHolidayCaption)
		{
			Name = name;
			CoreFlags = flags;
			Date = date;
			Duration = duration;
			HolidayType = hholidayType;
		}

		#endregion // Static Constructors

		#region Data Interaction

		internal override bool IsAccessibleForUser()
		{
			return true;
		}

		public object Clone()
		{
			// The copy keeps the same CoreId and CoreGuid, so it refers to the same stored record.
			return new WTHoliday(CoreId, Name, Date, Duration, HolidayType, CoreGuid, CoreFlags);
		}

		#endregion // Data Interaction
	}
}
