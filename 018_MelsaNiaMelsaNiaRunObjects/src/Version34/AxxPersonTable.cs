/*
 * Holds four name constants; here Id's text is capitalized "Id", unlike in
 * AxxPerson2AccessLevelTable.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class AxxPersonTable
	{
		internal const string Id = "Id";
		internal const string Begin = "Begin";
		internal const string End = "End";
		internal const string PinCode = "PinCode";
	}
}
