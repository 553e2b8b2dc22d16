/*
 * Five field names. Id holds lowercase id, while the other values are capitalized.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
  internal static class AxxPerson2AccessLevelTable
  {
    internal const string Id = "id";
    internal const string AccessLevelId = "AccessLevelId";
    internal const string PersonId = "PersonId";
    internal const string Begin = "Begin";
    internal const string End = "End";
  }
}
