// The base of the server's object types as the driver mirrors them (declared nowhere; written
// from APIUtils, Root and the ElrevexCfg classes): the server type name on the class, the key
// property, and the names that map an object onto a core object.
using System;
using Newtonsoft.Json;

namespace CfgObjects
{
    /// <summary>The server's type name of a config class.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class LNLTypeNameAttribute : Attribute
    {
        public string ElrevexTypeName { get; private set; }
        public LNLTypeNameAttribute(string elrevexTypeName) { ElrevexTypeName = elrevexTypeName; }
    }

    /// <summary>The one property that identifies an instance (read, delete).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LNLKeyAttribute : Attribute { }

    public interface ILNLIDObjectBase
    {
        int ID { get; }
        string Name { get; }
    }

    public abstract class LNLBaseCfg
    {
        [JsonIgnore] internal abstract string ElrevexName { get; }
        [JsonIgnore] internal abstract string ElrevexID { get; }
        [JsonIgnore] internal virtual string ElrevexParentID => null;
    }

    /// <summary>A server object that stands as a core object of the driver's tree.</summary>
    public abstract class LNLDeviceBaseCfg : LNLBaseCfg
    {
        [JsonIgnore] internal abstract string IntellectCoreType { get; }
        [JsonIgnore] internal abstract string IntellectCoreParentType { get; }
    }
}
