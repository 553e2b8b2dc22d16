/*
 * Column names for the Cop specific and global access-mask tables. Both carry systemState and
 * floor, and the specific one adds elevatorId and elevatorGroupId.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    static class CopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string elevatorId = "elevatorId";
        internal const string elevatorGroupId = "elevatorGroupId";
        internal const string floor = "floor";
    }

    static class CopGlocalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string floor = "floor";
    }
}
