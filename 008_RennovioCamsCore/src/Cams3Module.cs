/*
 * Abstract base for pluggable modules: the public Initialise, Start and Shutdown calls each
 * forward straight to a protected abstract hook that a derived module implements, and the identity
 * properties expose values held by RennovioBase. Cams3ModuleAttribute marks a module class with an
 * id string.
 */
using System;
using System.Reflection;

using Rennovio.Common.Core;

namespace Rennovio.Cams.Core
{
    public abstract class Cams3Module : RennovioBase, ICams3Module
    {
        /// <summary>
        /// Looks the attribute up on the most-derived runtime type on each access and returns null
        /// when none is present.
        /// </summary>
        private Cams3ModuleAttribute                ModuleAttr
        {
            get
            {
                return (Cams3ModuleAttribute)Attribute.GetCustomAttribute(GetType(), typeof(Cams3ModuleAttribute));
            }
        }

        public Cams3Module()
        {
        }

        public Cams3Module(Guid instanceId)
            : base(instanceId)
        {
        }

        public Guid ModuleId
        {
            get
            {
                return Id;
            }
        }

        public string ModuleName
        {
            get
            {
                return Name;
            }
        }

        public string ModuleDescription
        {
            get
            {
                return Description;
            }
        }

        protected abstract void ModuleInitialise(CamsXmlFile config);

        public void Initialise(CamsXmlFile configHelper)
        {
            ModuleInitialise(configHelper);
        }

        protected abstract void ModuleStart();

        public void Start()
        {
            ModuleStart();
        }

        protected abstract void ModuleShutdown();

        public void Shutdown()
        {
            ModuleShutdown();
        }

        /// <summary>
        /// Explicit interface implementation exposing the instance id inherited from RennovioBase.
        /// </summary>
        Guid ICams3Module.InstanceId
        {
            get
            {
                return (InstanceId);
            }
        }

    }

    /// <summary>
    /// Allowed only on classes, and with AllowMultiple left at its default, at most once per class,
    /// which keeps the single-attribute lookup in ModuleAttr unambiguous.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class Cams3ModuleAttribute : RennovioAttribute
    {
        public Cams3ModuleAttribute(string idstr)
            : base(idstr)
        {
        }
    }
}
