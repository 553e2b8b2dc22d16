/*
 * Holds the column keys Id and tag; only Id starts with a capital letter.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //entity
    internal static class EntityTable
    {
        internal const string ID = "Id";
        internal const string TAG = "tag";
    }
}
