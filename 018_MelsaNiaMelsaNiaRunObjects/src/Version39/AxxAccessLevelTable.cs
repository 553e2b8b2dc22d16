namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	/// <summary>
	/// Use with MyArx
	/// </summary>
	internal static class AxxAccessLevelTable
	{
		public const string Name = "Name";
	}
}
