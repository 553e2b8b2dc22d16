/*
 * Base class for engine devices, holding the common text fields of a device row and the device
 * type it was created with. The constructor is protected, so only subclasses such as
 * AceAMCIODevice build instances.
 */
using System;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal abstract class AceDevice : AceObject<AceDbDevice>
    {
        public String Id { get; set; }
        public String Description { get; set; }
        public String Device { get; set; }
        public String DisplayText { get; set; }
        public String Locator { get; set; }
        public String ParentDevice { get; set; }
        public String ParentMAC { get; set; }
        public String Status { get; set; }
        public String SystemType { get; set; }
        public String Type { get; set; }
        public DateTime? DateDeleted { get; set; }
        public AceDeviceType DeviceType { get; private set; }

        /// <summary>
        /// The device type is fixed at construction and has a private setter.
        /// </summary>
        protected AceDevice(AceObjectModel model, AceDbDevice dbDevice, AceDeviceType deviceType) : base(model, dbDevice) => DeviceType = deviceType;
    }
}
#pragma warning restore CC0091 // Use static method
