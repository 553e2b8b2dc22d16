/*
 * Groups four internal string constants whose text matches each identifier character for
 * character.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class AxxWeekScheduleItemTable
	{
		internal const string TimezoneId = "TimezoneId";
		internal const string Begin = "Begin";
		internal const string End = "End";
		internal const string Days = "Days";
	}
}
