/*
 * Marks a property, at most once, with a parameter name fixed by the constructor and readable only
 * within the assembly.
 */
using System;
using log4net;
using System.Collections.Concurrent;

namespace Lorroto
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    internal class MessageParamAttribute : System.Attribute
    {
        internal string ParamName { get; private set; }

        internal MessageParamAttribute(string paramName)
        {
            ParamName = paramName;
        }

    }
}
