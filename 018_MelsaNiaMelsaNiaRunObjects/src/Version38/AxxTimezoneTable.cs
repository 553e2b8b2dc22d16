namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxTimezoneTable
	{
		/// <summary>
		/// Only the name column of the timezone table is referenced here.
		/// </summary>
		public const string NAME = "Name";
	}
}
