/*
 * Holds five name constants; only Id's text differs from its identifier, being lowercase "id".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
	static class AxxPerson2AccessLevelTable
	{
		internal const string Id = "id";
		internal const string AccessLevelId = "AccessLevelId";
		internal const string PersonId = "PersonId";
		internal const string Begin = "Begin";
		internal const string End = "End";
	}
}
