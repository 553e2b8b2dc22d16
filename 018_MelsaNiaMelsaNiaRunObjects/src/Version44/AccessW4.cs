/*
 * Column names for five access-mask tables, split by Dop or Cop side and by specific, global or
 * call-type scope. Every class names systemState and floor. The specific and call-type variants
 * add the panel or elevator ids that narrow a row, and the call-type variant also adds callType.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    static class DopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
    }
    static class CopSpecificAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string elevatorId = "elevatorId";
        /// <summary>
        /// The group column here is elevatorGroupId, while Reader2CopTable names its group column
        /// groupId.
        /// </summary>
        internal const string elevatorGroupId = "elevatorGroupId";
        internal const string floor = "floor";
    }
    static class DopGlobalAccessMaskTable
    {
        internal const string systemState = "systemState";
        /// <summary>
        /// The constant is upper-case FLOOR, unlike its siblings, but the column text is the same
        /// "floor".
        /// </summary>
        internal const string FLOOR = "floor";
    }

    static class CopGlocalAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string floor = "floor";
    }

    static class DopWithCtAccessMaskTable
    {
        internal const string systemState = "systemState";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string floor = "floor";
        internal const string callType = "callType";
    }

}
