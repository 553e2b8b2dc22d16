/*
 * Holds one editable schedule record: an id, a name, an IsDaily flag, a weekly part, a daily part
 * and a holiday-schedule collection with its own count.
 */
namespace BS2Net
{
	public class BS2NetSchedule
	{
		uint m_id;
		string m_name;
		bool m_isDaily;
		byte m_numHolidayShedules;
		BS2NetWeeklySchedule m_weekly;
		BS2NetDailySchedule m_daily;
		BS2NetRefArray<BS2NetHolidaySchedule> m_holidaySchedules;

		/// <summary>
		/// Builds the weekly and daily parts whatever IsDaily holds, so Weekly and Daily are never
		/// null and their getters return these same instances for in-place edits.
		/// </summary>
		public BS2NetSchedule()
		{
			m_id = 0;
			m_name = string.Empty;
			m_isDaily = false;
			m_numHolidayShedules = 0;
			m_weekly = new BS2NetWeeklySchedule();
			m_daily = new BS2NetDailySchedule();
			m_holidaySchedules = new BS2NetRefArray<BS2NetHolidaySchedule>(4);
		}

		public uint Id { get { return m_id; } set { m_id = value; } }
		public string Name { get { return m_name; } set { m_name = value; } }
		public bool IsDaily { get { return m_isDaily; } set { m_isDaily = value; } }
		/// <summary>
		/// Set independently; nothing here ties this byte to the number of entries in
		/// HolidaySchedules.
		/// </summary>
		public byte NumHolidayShedules { get { return m_numHolidayShedules; } set { m_numHolidayShedules = value; } }
		public BS2NetWeeklySchedule Weekly { get { return m_weekly; } }
		public BS2NetDailySchedule Daily { get { return m_daily; } }
		public BS2NetRefArray<BS2NetHolidaySchedule> HolidaySchedules { get { return m_holidaySchedules; } }
	}
}
