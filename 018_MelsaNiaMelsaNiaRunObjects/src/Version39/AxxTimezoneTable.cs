namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxTimezoneTable
	{
		public const string NAME = "Name";
	}
}
