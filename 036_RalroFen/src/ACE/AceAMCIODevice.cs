/*
 * Represents a device whose type family is "AMC_IO" and keeps links to its parent MAC and AMC
 * devices. Callers test a record with IsAMCIO, then build the object through Initialize, because
 * the constructor is private.
 */
using System;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class AceAMCIODevice : AceDevice
    {
        protected internal AceMACDevice MAC { get; protected set; }
        protected internal AceAMCDevice AMC { get; protected set; }

        private AceAMCIODevice(AceObjectModel model, AceDbDevice info, AceDeviceType deviceType) : base(model, info, deviceType) { }

        /// <summary>
        /// Only the device type's family decides the result; deviceInfo is accepted but not read.
        /// </summary>
        internal static Boolean IsAMCIO(AceDbDevice deviceInfo, AceDeviceType deviceType)
        {
            if (deviceType.Family != "AMC_IO") return false;
            return true;
        }

        /// <summary>
        /// The object initializer sets both parent links, which have protected setters and so
        /// cannot be changed from outside the class hierarchy afterwards.
        /// </summary>
        internal static AceAMCIODevice Initialize(AceObjectModel model, AceDbDevice deviceInfo, AceMACDevice parentMAC, AceAMCDevice parentAMC, AceDeviceType deviceType) => 
            new AceAMCIODevice(model, deviceInfo, deviceType)
            {
                MAC = parentMAC,
                AMC = parentAMC
            };
    }
}
#pragma warning restore CC0091 // Use static method
