/*
 * Holds the single Name column key for access level rows.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //axxAccessLevel
    static class AxxAccessLevelTable
    {
        internal const string Name = "Name";
    }
}
