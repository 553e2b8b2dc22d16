/*
 * Device inside an AceDeviceGroup that keeps references to its group and the group's MAC and AMC
 * parents; all three are set once by Initialize, which AceDeviceGroup.InitializeDevice calls.
 */
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceSubGroupDevice : AceDevice {

        protected internal AceMACDevice MAC { get; protected set; }

        protected internal AceAMCDevice AMC { get; protected set; }

        protected internal AceDeviceGroup Group { get; protected set; }



        private AceSubGroupDevice(AceObjectModel model, AceDbDevice info, AceDeviceType deviceType) : base(model, info, deviceType) {

        }

        internal static AceSubGroupDevice Initialize(AceObjectModel model, AceDbDevice deviceInfo, AceMACDevice parentMAC,
            AceAMCDevice parentAMC, AceDeviceGroup group, AceDeviceType deviceType)
            => new AceSubGroupDevice(model, deviceInfo, deviceType) { MAC = parentMAC, AMC = parentAMC, Group = group};



    }
}
