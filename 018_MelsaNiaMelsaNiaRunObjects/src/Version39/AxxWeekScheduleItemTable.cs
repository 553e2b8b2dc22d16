/*
 * Holds four string keys for week schedule items: a timezone id, Begin, End and Days.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxWeekScheduleItemTable
	{
		public const string TimezoneId = "TimezoneId";
		public const string Begin = "Begin";
		public const string End = "End";
		public const string Days = "Days";
	}
}
