/*
 * Declares three property attributes, each allowed at most once per property, whose values are set
 * only through their constructors and read back inside the assembly. They carry a pair of reader
 * positions, a KeyNormValue string, and a controller tag with a FileCode value.
 */
using System;
using System.Collections.Concurrent;

namespace Lorroto
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    internal class ReaderParamsAttribute : System.Attribute
    {
        /// <summary>
        /// ReaderPos and PinReaderPos are stored exactly as passed, with no range check, so any
        /// int, including a negative one, is accepted.
        /// </summary>
        internal int ReaderPos { get; private set; }
        internal int PinReaderPos { get; private set; }

        internal ReaderParamsAttribute(int readerPos, int pinReaderPos)
        {
            ReaderPos = readerPos;
            PinReaderPos = pinReaderPos;
        }
    }
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    internal class KeypadParamsAttribute : System.Attribute
    {
        internal string KeyNormValue { get; private set; }

        internal KeypadParamsAttribute(string keyNormValue)
        {
            KeyNormValue = keyNormValue;
        }
    }
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    internal class ControllerParamsAttribute : System.Attribute
    {
        internal string Tag { get; private set; }
        /// <summary>
        /// The FileName property holds a FileCode value rather than a string.
        /// </summary>
        internal FileCode FileName { get; private set; }

        internal ControllerParamsAttribute(string tag, FileCode fileName)
        {
            Tag = tag;
            FileName = fileName;
        }
    }
}
