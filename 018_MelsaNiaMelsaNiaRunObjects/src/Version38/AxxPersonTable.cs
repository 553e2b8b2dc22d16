/*
 * Holds four string keys; here Id's key is capitalized "Id", unlike AxxPerson2AccessLevelTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class AxxPersonTable
	{
		public const string Id = "Id";
		public const string Begin = "Begin";
		public const string End = "End";
		public const string PinCode = "PinCode";
	}
}
