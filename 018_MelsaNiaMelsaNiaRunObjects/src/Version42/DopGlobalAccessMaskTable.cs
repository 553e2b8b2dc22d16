/*
 * String constants naming the systemState and floor columns of one table.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class DopGlobalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string FLOOR = "floor";
    }
}
