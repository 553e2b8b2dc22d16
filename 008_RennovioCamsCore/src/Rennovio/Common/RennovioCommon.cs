using System;

namespace Rennovio.Common.Core
{
    /// <summary>
    /// Class attribute naming a pluggable class by its id (a Guid text) and version.
    /// </summary>
    public class RennovioAttribute : Attribute
    {
        public Guid Id { get; private set; }
        public double Version { get; private set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public RennovioAttribute(string id) : this(id, 0) { }

        public RennovioAttribute(string id, double version)
        {
            Id = new Guid(id);
            Version = version;
        }
    }

    /// <summary>
    /// Base of modules and devices: the instance id is per object, Id, Name and Description come
    /// from the RennovioAttribute on the concrete class.
    /// </summary>
    public abstract class RennovioBase
    {
        protected RennovioBase() : this(Guid.NewGuid()) { }

        protected RennovioBase(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; private set; }

        private RennovioAttribute Attr
        {
            get { return (RennovioAttribute)Attribute.GetCustomAttribute(GetType(), typeof(RennovioAttribute)); }
        }

        public Guid Id { get { return Attr != null ? Attr.Id : Guid.Empty; } }
        public string Name { get { return Attr != null && Attr.Name != null ? Attr.Name : GetType().Name; } }
        public string Description { get { return Attr != null ? Attr.Description : null; } }
    }

    /// <summary>
    /// Exception with a summary (the message) and an optional detail text.
    /// </summary>
    public class RennovioException : Exception
    {
        public string Detail { get; private set; }

        public RennovioException() { }
        public RennovioException(string summary) : base(summary) { }
        public RennovioException(string summary, string detail) : base(summary) { Detail = detail; }
        public RennovioException(string summary, Exception exc) : base(summary, exc) { }
        public RennovioException(string summary, string detail, Exception exc) : base(summary, exc) { Detail = detail; }
    }
}

namespace Rennovio.Common.Communication
{
    /// <summary>
    /// The TCP client a message came from; Cams3Message only carries it.
    /// </summary>
    public class RennovioTcpInfo
    {
    }
}
