/*
 * String constants naming a table's columns, with a callType column beside the systemState, dopId,
 * dopFloorId and floor columns.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class DopWithCtAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
        internal const string callType = "callType";
    }
}
