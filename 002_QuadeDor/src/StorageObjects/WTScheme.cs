/*
 * Describes a work-time scheme as a cycle of days. Each WTSchemeDay names one day and may point to
 * a WTPeriod, and it is linked to its scheme by SchemeId. Days come either from a shared list
 * filtered by SchemeId or from the message's "PERIOD" table. Periods must be loaded first, because
 * days resolve their period ids against storage.WTPeriods or against a supplied list.
 * GetCurrentSchemeDay works out today's position in the cycle from the scheme type, Begin and
 * Length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.account_manager_run.Properties;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
	internal class WTSchemeDay : ICloneable
	{
		internal readonly string SchemeId;

		#region Static Constructors

		internal static WTSchemeDay Create(string schemeId, string name)
		{
			// A day created this way has no period.
			return new WTSchemeDay(schemeId, name, null);
		}

		#endregion // Static Constructors

		#region Data Views

		internal string Name { get; set; }

		internal WTPeriod Period { get; set; }

		#endregion // Data Views

		#region Data Interaction

		private WTSchemeDay(string schemeId, string name, WTPeriod period)
		{
			SchemeId = schemeId;
			Name = name;
			Period = period;
		}

		#endregion // Data Interaction

		#region Database Contact

		internal static WTSchemeDay Parse(string schemeId, string name, string periodId, Storage storage)
		{
			// A blank period id, or one not found in storage.WTPeriods, gives a null Period.
			WTPeriod period = string.IsNullOrWhiteSpace(periodId) ? null : storage.WTPeriods.FirstOrDefault(p => p.CoreId == periodId);
			return new WTSchemeDay(schemeId, name, period);
		}

		internal void InjectDatabaseParams(Dictionary<string, object> prms, int index)
		{
			// day_number is the 1-based list position, so a day's place in Days decides its
			// number; "0" is written as period_id when there is no period.
			Utils.SetTableParam(ref prms, "PERIOD", "day_number", index, index + 1);
			Utils.SetTableParam(ref prms, "PERIOD", "name_scheme_period", index, Name);
			Utils.SetTableParam(ref prms, "PERIOD", "period_id", index, Period == null ? "0" : Period.CoreId);
		}

		/// <summary>
		/// Reads a four-column row: 0 scheme id, 1 period id, 2 name and 3 index, which is passed
		/// out. Any other length gives null with index −1.
		/// </summary>
		internal static WTSchemeDay Parse(List<string> values, IEnumerable<WTPeriod> periods, out int index)
		{
			WTSchemeDay period = null;
			index = -1;
			if (values.Count == 4)
			{
				index = CoreUtils.ParseInt(values[3]);
				string periodId = values[1];
				WTPeriod vpn = string.IsNullOrWhiteSpace(periodId) ? null : periods.FirstOrDefault(p => p.CoreId == periodId);
				period = new WTSchemeDay(values[0], values[2], vpn);
			}

			return period;
		}

		#endregion // Database Contact

		#region Data Interaction

		public object Clone()
		{
			return new WTSchemeDay(SchemeId, Name, Period);
		}

		#endregion // Data Interaction
	}

	internal class WTScheme : StorageObject, ICloneable
	{
		#region Static Constructors

		internal static WTScheme Parse(List<string> values, IEnumerable<WTSchemeDay> allPeriods)
		{
			WTScheme res = null;
			// Columns are 0 core id, 2 name, 3 guid, 4 begin, 5 description, 6 flags, 7 length and
			// 8 type; rows of any other length return null.
			if (values.Count == 9)
			{
				res = new WTScheme(
					values[0],
					values[2],
					values[5],
					CoreUtils.ParseDate(values[4]),
					CoreUtils.ParseInt(values[7]),
					(SchemeTypes)CoreUtils.ParseInt(values[8]),
					CoreUtils.ParseGuid(values[3]),
					CoreUtils.ParseInt(values[6]));

				// The matching days keep the order they have in allPeriods, and the index parsed
				// for each day is not used here to sort them.
				res.Days = allPeriods.Where(tzi => tzi.SchemeId == res.CoreId).ToList();
			}
			return res;
		}

		private static List<WTSchemeDay> parsePeriods(string coreId, Msg message, Storage storage)
		{
			List<WTSchemeDay> list = new List<WTSchemeDay>();

			// The day count is read from "PERIOD.name_scheme_period.count".
			int count = message.GetParamAsInt32(string.Format("{0}.{1}.count", "PERIOD", "name_scheme_period"));
			for (int i = 0; i < count; i++)
			{
				list.Add(WTSchemeDay.Parse(coreId,
					Utils.GetTableParam(message, "PERIOD", "name_scheme_period", i),
					Utils.GetTableParam(message, "PERIOD", "period_id", i),
					storage));
			}

			return list;
		}

		internal static WTScheme Parse(Msg message, Storage storage)
		{
			string coreId = message.GetParam("objid");
			return new WTScheme(
				coreId,
				message.GetParam("name"),
				message.GetParam("desc_scheme"),
				CoreUtils.ParseDate(message.GetParam("begin_scheme")),
				message.GetParamAsInt32("length_scheme"),
				(SchemeTypes)message.GetParamAsInt32("type_scheme"),
				CoreUtils.GetGuidFromMessage(message, "guid"),
				message.GetParamAsInt32("flags"))
			{
				// This replaces the default days that the constructor built.
				Days = parsePeriods(coreId, message, storage)
			};
		}

		internal override void Update(Msg updatedParams, Storage storage)
		{
			base.Update(updatedParams, storage);

			Description = updatedParams.GetParam("desc_scheme");
			Length = updatedParams.GetParamAsInt32("length_scheme");
			SchemeType = (SchemeTypes)updatedParams.GetParamAsInt32("type_scheme");
			Begin = CoreUtils.ParseDate(updatedParams.GetParam("begin_scheme"));
			// The day list is replaced as a whole from the message.
			Days = parsePeriods(CoreId, updatedParams, storage);
		}

		internal override Dictionary<string, object> GetDatabaseParams()
		{
			Dictionary<string, object> ret = new Dictionary<string, object>
			{
				{ "guid", CoreGuid.ToString("B") },
				{ "begin_scheme", Begin.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT) },
				{ "desc_scheme", Description },
				{ "length_scheme", Length },
				{ "type_scheme", (int) SchemeType },
				{ "name", Name },
				{ "flags", CoreFlags },
			};

			for (int i = 0; i < Days.Count; i++)
			{
				Days[i].InjectDatabaseParams(ret, i);
			}

			Utils.SetTableCounts(ref ret, "PERIOD", Days.Count, "day_number"
				, "name_scheme_period", "period_id");

			return ret;
		}

		#endregion // Database Contact

		#region Data Views

		internal int Length { get; set; }

		internal DateTime Begin { get; set; }

		internal string Description { get; set; }

		internal SchemeTypes SchemeType { get; set; }

		internal List<WTSchemeDay> Days { get; private set; }

		#endregion // Data Views

		#region Calculated

		internal string GetSchemeTypeName()
		{
			return GetSchemeTypeName(SchemeType);
		}

		internal static string GetSchemeTypeName(SchemeTypes schemeType)
		{
			switch (schemeType)
			{
				case SchemeTypes.Weekly:
					return Resources.WTSchemeTypeWeek;
				case SchemeTypes.Monthly:
					return Resources.WTSchemeTypeMonth;
				case SchemeTypes.Shiftwork:
					return Resources.WTSchemeTypeShift;
			}

			return string.Empty;
		}

		/// <summary>
		/// Получить текущий день из расписания
		/// </summary>
		internal int GetCurrentSchemeDay()
		{
			// Returns 0 when Length is 0 or Begin is still in the future; the Length check also
			// keeps the Shiftwork modulo away from division by zero.
			if (Length == 0 || Begin > DateTime.Now)
			{
				return 0;
			}

			switch (SchemeType)
			{
				case SchemeTypes.Weekly:
					// Weekly maps Monday to 1 through Saturday to 6, and Sunday to 7.
					return DateTime.Now.DayOfWeek != DayOfWeek.Sunday ? (int) DateTime.Now.DayOfWeek : 7;

				case SchemeTypes.Monthly:
					return DateTime.Now.Day;

				case SchemeTypes.Shiftwork:
					// Counts whole days since Begin, rounded half away from zero, then takes that
					// modulo Length plus 1. Example: Begin 10.6 days ago with Length 4 rounds to
					// 11, and 11 % 4 = 3, which gives day 4.
					return (int) (Math.Round((DateTime.Now - Begin).TotalDays, MidpointRounding.AwayFromZero)%Length + 1);
			}

			return 0;
		}

		#endregion // Calculated

		#region Static Constructors

		internal static WTScheme Create(string name)
		{
			// A new scheme is Weekly, has a length of 7 and begins now.
			return new WTScheme(string.Empty, name, string.Empty, DateTime.Now, 7, SchemeTypes.Weekly, Guid.NewGuid());
		}

		private WTScheme(string coreId, string name, string description, DateTime begin, int schemeLength, SchemeTypes schemeType, Guid guid, int flags = 0)
			: base("WORK_SCHEME", coreId, guid, Resources.WTSchemeCaption)
		{
			Name = name;
			CoreFlags = flags;
			Description = description;
			Length = schemeLength;
			Begin = begin;
			SchemeType = schemeType;
			// Weekly schemes get one day per entry in Utils.DOWS; other types get Length days,
			// numbered from 0 through the format string. The days carry the coreId passed in,
			// which is empty for a new scheme; Parse and Clone then replace this list.
			Days = schemeType == SchemeTypes.Weekly
				? Utils.DOWS.Select(d => WTSchemeDay.Create(coreId, d.Value)).ToList()
				: Enumerable.Range(0, Length).Select(d => WTSchemeDay.Create(coreId, string.Format(Resources.WTSchemeDayNumberFmt, d))).ToList();
		}

		#endregion // Static Constructors

		#region Data Interaction

		internal override bool IsAccessibleForUser()
		{
			return true;
		}

		internal void SetPeriods(IEnumerable<WTSchemeDay> periods)
		{
			// A null argument gives an empty list; the day objects themselves are shared with the
			// caller.
			Days = new List<WTSchemeDay>(periods ?? Enumerable.Empty<WTSchemeDay>());
		}

		internal override List<string> GetOptionsWithRestrictionCharacters()
		{
			// Проверяем настройки календаря на запрещенные в этой работе символы
			var valuesWithRestrictedCharacters = base.GetOptionsWithRestrictionCharacters();
			// Besides the base checks, the description caption is reported when the description
			// contains restricted characters.
			if (Description.HasRestrictedCharacrters())
				valuesWithRestrictedCharacters.Add(Resources.WTCommonDescr);

			return valuesWithRestrictedCharacters;
		}

		public object Clone()
		{
			// Each day is cloned, but WTSchemeDay.Clone keeps the same WTPeriod reference, so
			// periods are shared between the copies.
			return new WTScheme(CoreId, Name, Description, Begin, Length, SchemeType, CoreGuid, CoreFlags) { Days = Days.Select(i => i.Clone() as WTSchemeDay).ToList() };
		}

		#endregion // Data Interaction
	}
}
