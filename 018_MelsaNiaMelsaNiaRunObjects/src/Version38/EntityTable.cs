namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	/// <summary>
	/// Id starts with a capital letter here, unlike the lowercase id used in most other tables.
	/// </summary>
	internal static class EntityTable
	{
		public const string ID = "Id";
		public const string TAG = "tag";
	}
}
