namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxShiftWorkItemTable
	{
		/// <summary>
		/// Only the timezone column of this table is referenced here.
		/// </summary>
		public const string TimezoneId = "TimezoneId";
	}
}
