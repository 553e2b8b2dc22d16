/*
 * String constants naming the systemState, dopId, dopFloorId and floor columns of one table.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class DopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
    }
}
