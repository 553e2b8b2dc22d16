/*
 * Names the filter table's id and three perm_ fields, each constant spelled exactly like its
 * value.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class jsFiltersTable
    {
        public const string id = "id";
        public const string perm_id = "perm_id";
        public const string perm_type = "perm_type";
        public const string perm_action = "perm_action";
    }
}
