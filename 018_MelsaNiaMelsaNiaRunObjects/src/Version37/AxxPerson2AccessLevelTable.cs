/*
 * Holds the column keys for rows that pair PersonId with AccessLevelId. The Id value is the
 * lowercase string "id".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37 {
    //axxPerson2AccessLevel
    static class AxxPerson2AccessLevelTable {
        internal const string Id = "id";
        internal const string AccessLevelId = "AccessLevelId";
        internal const string PersonId = "PersonId";
        internal const string Begin = "Begin";
        internal const string End = "End";
    }
}
