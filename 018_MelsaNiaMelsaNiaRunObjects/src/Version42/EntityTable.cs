/*
 * Names the Id and tag columns, with Id capitalised.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class EntityTable
    {
        internal const string ID = "Id";
        internal const string TAG = "tag";
    }
}
