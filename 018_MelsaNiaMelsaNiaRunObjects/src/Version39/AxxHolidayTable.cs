namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	/// <summary>
	/// Use only with MyAxx
	/// </summary>
	internal static class AxxHolidayTable
	{
		public const string Day = "Day";
	}
}
