/*
 * Holds only the Name column of the access level table.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class AxxAccessLevelTable
    {
        internal const string Name = "Name";
    }
}
