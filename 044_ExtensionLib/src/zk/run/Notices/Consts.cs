/*
 * Shared constants for ZK notices: a port number, a device-count limit, and the string type
 * identifiers for the fingerprint reader, the root node, and the controller, door, group and
 * multicard entries of each controller family.
 */
namespace zk.run.Notices
{
    static class Consts
    {
        internal const int
            PORT = 2299,
            MAX_DEVICE_SIZE = 255;
    }

    static class Devices
    {
        /// <summary>
        /// C3 identifiers carry no family suffix, while C5, Inbio and EC10 ones do. The EC10
        /// controller identifier also drops the CONTROLLER word.
        /// </summary>
        internal const string

        // Fingerprint reader
            FpReader = "ZK_FP_READER",
        // Root
            Root = "ZK",

        // Controller
            ControllerC3 = "ZK_CONTROLLER",
        // Door
            DoorC3 = "ZK_DOOR",
        // Group
            GroupC3 = "ZK_GROUP",
        // Multicard
            MulticardC3 = "ZK_MULTICARD",
        
            
            // Controller
            ControllerC5 = "ZK_CONTROLLER_C5",
            // Door
            DoorC5 = "ZK_DOOR_C5",
            // Group
            GroupC5 = "ZK_GROUP_C5",
            // Multicard
            MulticardC5 = "ZK_MULTICARD_C5",
            
            // Controller
            ControllerInbio = "ZK_CONTROLLER_INBIO",
            // Door
            DoorInbio = "ZK_DOOR_INBIO",
            
            // Controller
            ControllerEc10 = "ZK_EC10",
            // Door
            DoorEc10 = "ZK_DOOR_EC10";
    }
}
