/*
 * Holds two cyrovex parameter key names, one of them for the parent id.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class HierarchyParams
    {
        internal const string CYROVEX_PARENT_ID = "cyrovex_parent_id";
        internal const string CYROVEX_CONTR_ID = "cyrovex_contr_id";
    }
}
