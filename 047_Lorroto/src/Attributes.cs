using System;

namespace Lorroto
{
    /// <summary>
    /// Marks a message-class property with the index of the event field it is read from
    /// (fields are the split event text, see Utils.ParseEventMessageData and EventMessageConsts).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal class FieldAttribute : Attribute
    {
        internal int Index { get; private set; }

        internal FieldAttribute(int index)
        {
            Index = index;
        }
    }

    /// <summary>
    /// The files of the controller's configuration (ControllerPathConsts) a setting belongs to.
    /// </summary>
    internal enum FileCode
    {
        Readers,
        PinReaders,
        KeyPadFile,
        Schedules,
        Holidays,
        AccessGroups,
        Elevator,
        IOLinkerRules,
        OutputGroups,
        MsgPriority,
        DoorPriority,
        CommCfg,
        SavedOutputs
    }

    /// <summary>
    /// Column names of the OBJECTS table the core sends with a command for several controllers
    /// ("OBJECTS.type.count", "OBJECTS.id.N", "OBJECTS.type.N").
    /// </summary>
    internal enum IntellectParamNames
    {
        type,
        id,
        count
    }
}

namespace Lorroto.Intellect
{
    /// <summary>How a tagged member's value is read from a core message.</summary>
    public enum IntellectObjectParamType
    {
        Int,
        String
    }

    /// <summary>
    /// Ties a member of an IntellectObject to the core parameter it is copied to and from
    /// (IntellectObject.InitParams/GetParams). Int unless told otherwise.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class IntellectObjectParamAttribute : Attribute
    {
        public string IntellectParamName { get; private set; }
        public IntellectObjectParamType IntellectParamType { get; private set; }

        public IntellectObjectParamAttribute(string intellectParamName, IntellectObjectParamType intellectParamType = IntellectObjectParamType.Int)
        {
            IntellectParamName = intellectParamName;
            IntellectParamType = intellectParamType;
        }
    }
}
