/*
 * String identifiers for device kinds, grouped by family. C3, C5, Inbio and EC10 each name a
 * controller and a door, and C3 and C5 also name a group and a multicard. C3 names carry no family
 * suffix.
 */
namespace zk.run.Notices
{
    internal static class Devices
    {
        internal const string FpReader = "ZK_FP_READER";
        internal const string Root = "ZK";

        internal const string ControllerC3 = "ZK_CONTROLLER";
        internal const string DoorC3 = "ZK_DOOR";
        internal const string GroupC3 = "ZK_GROUP";
        internal const string MulticardC3 = "ZK_MULTICARD";

        internal const string ControllerC5 = "ZK_CONTROLLER_C5";
        internal const string DoorC5 = "ZK_DOOR_C5";
        internal const string GroupC5 = "ZK_GROUP_C5";
        internal const string MulticardC5 = "ZK_MULTICARD_C5";

        internal const string ControllerInbio = "ZK_CONTROLLER_INBIO";
        internal const string DoorInbio = "ZK_DOOR_INBIO";

        /// <summary>
        /// Unlike the other controller names, this value has no CONTROLLER part.
        /// </summary>
        internal const string ControllerEc10 = "ZK_EC10";
        internal const string DoorEc10 = "ZK_DOOR_EC10";
    }
}
