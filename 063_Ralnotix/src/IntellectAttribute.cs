using System;

namespace Ralnotix
{
    /// <summary>The core's object type that a class of the tree stands for.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class IntellectAttribute : Attribute
    {
        internal string CoreType { get; private set; }

        internal IntellectAttribute(string coreType)
        {
            CoreType = coreType;
        }
    }
}
