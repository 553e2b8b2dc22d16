/*
 * Two column-name sets for floor access masks, one with only system state and floor, and one that
 * adds elevator and elevator group ids.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class CopGlocalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string floor = "floor";
    }

    internal static class CopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string elevatorId = "elevatorId";
        internal const string elevatorGroupId = "elevatorGroupId";
        internal const string floor = "floor";
    }
}
