/*
 * Declares a class-level attribute that tags device types with a category and singleton, mandatory
 * and integration flags, and an abstract device base that adds initialization and configuration
 * strings to RennovioBase.
 */
using System;
using Rennovio.Common.Core;

namespace Rennovio.Cams.Core
{
    [AttributeUsage(AttributeTargets.Class)]
    public class Cams3DeviceAttribute : RennovioAttribute
    {
        public string Category { get; set;}
        public Boolean Singleton { get; set; }
        public Boolean Mandatory { get; set; }
        public Boolean Integration { get; set; }

        public Cams3DeviceAttribute(string idstr, double version)  : base(idstr,version) 
        {                                                     
            // Mandatory is set to false here explicitly; the other flags keep their defaults.
            Mandatory = false;
        }
    }

    public abstract class DeviceBase : RennovioBase
    {
        public virtual string InitializationData { get; set; }
        public String ConfigData { get; set; }        

        /// <summary>
        /// Construct a new Device
        /// </summary>
        public DeviceBase() : base() {}
        public DeviceBase(Guid instanceId) : base(instanceId) { }
  
    }
}
