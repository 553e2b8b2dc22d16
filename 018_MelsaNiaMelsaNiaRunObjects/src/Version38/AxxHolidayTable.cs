namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	/// <summary>
	/// Use only with MyAxx
	/// </summary>
	internal static class AxxHolidayTable
	{
		/// <summary>
		/// Holidays are stored one day per row.
		/// </summary>
		public const string Day = "Day";
	}
}
