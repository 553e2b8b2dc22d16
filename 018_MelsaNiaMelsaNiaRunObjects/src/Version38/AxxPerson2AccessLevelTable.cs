/*
 * Holds string keys linking a person to an access level with Begin and End; the Id key here is
 * lowercase "id".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class AxxPerson2AccessLevelTable
	{
		public const string Id = "id";
		public const string AccessLevelId = "AccessLevelId";
		public const string PersonId = "PersonId";
		public const string Begin = "Begin";
		public const string End = "End";
	}
}
