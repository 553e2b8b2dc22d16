/*
 * Column names for a table that links a person to an access level for a period between Begin and
 * End.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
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
