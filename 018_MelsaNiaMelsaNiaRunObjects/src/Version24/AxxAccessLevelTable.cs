/*
 * Holds only the Name field of the access level table.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
    internal static class AxxAccessLevelTable
    {
        #region Fields

        public const string Name = "Name";

        #endregion Fields
    }
}
