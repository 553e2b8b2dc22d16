/*
 * Holds the same systemState and floor keys as the global mask table, plus elevatorId and
 * elevatorGroupId.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //copspecificaccessmask
    static class CopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string elevatorId = "elevatorId";
        internal const string elevatorGroupId = "elevatorGroupId";
        internal const string floor = "floor";
    }
}
