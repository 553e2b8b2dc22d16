/*
 * Uses upper-case constant names for the mixed-case values Id, Name and tag.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxTimezoneTable
    {
        public const string ID = "Id";
        public const string NAME = "Name";
        public const string TAG = "tag";
    }
}
