/*
 * Column names for three tables that tie a reader to Dop, Cop or call-type settings. Each class
 * carries the readerNumber and virtualReader strings, so the same reader pair can be matched in
 * all three.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    static class Reader2DopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string dopSourceSideId = "dopSourceSideId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
        /// <summary>
        /// Only the Dop mapping has this column; the Cop and call-type classes declare nothing like
        /// it.
        /// </summary>
        internal const string autoSendRcgifFrame = "autoSendRcgifFrame";
    }

    static class Reader2CopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string elevatorId = "elevatorId";
        internal const string groupId = "groupId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
    }

    static class Reader2CallTypeTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string virtualReader = "virtualReader";
        internal const string callType = "callType";
        /// <summary>
        /// callType and callTypeBypass are separate columns, so a reader row can hold a different
        /// value in each.
        /// </summary>
        internal const string callTypeBypass = "callTypeBypass";
    }
}
