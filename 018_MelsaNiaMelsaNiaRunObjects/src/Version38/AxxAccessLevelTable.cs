namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxAccessLevelTable
	{
		/// <summary>
		/// Only the name column of this table is referenced here.
		/// </summary>
		public const string Name = "Name";
	}
}
