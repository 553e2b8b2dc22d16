/*
 * Holds the column keys that tie a reader number and a virtual reader to an elevator, its group
 * and a floor.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //reader2cop
    static class Reader2CopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string elevatorId = "elevatorId";
        internal const string groupId = "groupId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
    }
}
