/*
 * Immutable RemoveTimeZone command carrying the time zone, its name, its day schedules in two
 * forms (a list, and a byte paired with a byte list) and the index key of its stored association.
 * The constructor throws on any null argument. The lists are kept as references, so later edits by
 * the caller are visible here.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication;

namespace abc_2_run.Intellect.Utils
{
	internal class AcsRemoveTimeZoneCommand : AcsCommand
	{
		internal String Name { get; private set; }

		internal List<AbcDaySchedule> DayScheduleList { get; private set; }

		internal Tuple<Byte, List<Byte>> DayScheduleArray { get; private set; }

		internal AbcTimeZone TimeZone { get; private set; }

		internal TimeZoneIntellectIndex IntellectIndex { get; private set; }

		public AcsRemoveTimeZoneCommand(String name, List<AbcDaySchedule> dayScheduleList, Tuple<Byte, List<Byte>> dayScheduleArray, AbcTimeZone timeZone, TimeZoneIntellectIndex intellectIndex) : base(AcsCommandType.RemoveTimeZone)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (dayScheduleList == null)
				throw new ArgumentNullException("dayScheduleList");
			if (dayScheduleArray == null)
				throw new ArgumentNullException("dayScheduleArray");
			if (timeZone == null)
				throw new ArgumentNullException("TimeZone");
			if (intellectIndex == null)
				throw new ArgumentNullException("intellectIndex");
			Name = name;
			DayScheduleList = dayScheduleList;
			DayScheduleArray = dayScheduleArray;
			TimeZone = timeZone;
			IntellectIndex = intellectIndex;
		}
	}
}
