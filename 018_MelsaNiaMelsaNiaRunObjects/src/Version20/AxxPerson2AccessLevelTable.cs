/*
 * Names the AccessLevelId and PersonId fields, the two sides of the person to access level link.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    internal static class AxxPerson2AccessLevelTable
    {
        #region Fields

        public const string AccessLevelId = "AccessLevelId";
        public const string PersonId = "PersonId";

        #endregion Fields
    }
}
