/*
 * Names the two fields that link a person id to an access level id.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxPerson2AccessLevelTable
    {
        public const string AccessLevelId = "AccessLevelId";
        public const string PersonId = "PersonId";
    }
}
