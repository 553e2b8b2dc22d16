/*
 * Holds the column keys that tie a reader number and a virtual reader to a dopId, a dopFloorId, a
 * source side and a floor, plus autoSendRcgifFrame.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //reader2dop
    static class Reader2DopTable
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
