/*
 * Pairs PersonId with AccessLevelId and adds Begin and End bounds to each pairing, spelled the
 * same as the person table's fields.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    internal static class AxxPerson2AccessLevelTable
    {
        #region Fields

        public const string AccessLevelId = "AccessLevelId";
        public const string PersonId = "PersonId";
        public const string Begin = "Begin";
        public const string End = "End";

        #endregion Fields
    }
}
