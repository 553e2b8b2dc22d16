/*
 * Two column-name sets for tables with a reader number, virtual reader and floor: one adds
 * elevator and group ids, the other adds dopId, dopFloorId, source side and a flag column.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    internal static class Reader2CopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string elevatorId = "elevatorId";
        internal const string groupId = "groupId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
    }

    internal static class Reader2DopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string dopSourceSideId = "dopSourceSideId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
        internal const string autoSendRcgifFrame = "autoSendRcgifFrame";
    }
}
