namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxShiftWorkItemTable
	{
		public const string TimezoneId = "TimezoneId";
	}
}
