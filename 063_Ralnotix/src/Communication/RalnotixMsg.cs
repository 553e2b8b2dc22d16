using System;
using System.Globalization;

namespace Ralnotix.Communication
{
    /// <summary>
    /// The text body of a packet: a command, and after "=" its value when it has one
    /// ("ACK", "RMT=1234", "ZSTT3=OA", "ZALOC&amp;=F3"). A query is the command ending in "?".
    /// </summary>
    internal sealed class RalnotixMsg
    {
        internal const char VALUE_SEPARATOR = '=';

        internal string Cmd { get; private set; }

        /// <summary>The value text; null when the message has none.</summary>
        internal string Value { get; private set; }

        internal RalnotixMsg(string cmd)
        {
            Cmd = cmd;
        }

        internal RalnotixMsg(string cmd, object value)
        {
            Cmd = cmd;
            Value = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The value as T; default(T) when there is none.</summary>
        internal T GetValue<T>()
        {
            if (Value == null)
                return default(T);
            return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Reads a body from its text: up to the first "=" the command, after it the value.</summary>
        public static explicit operator RalnotixMsg(string text)
        {
            var i = text.IndexOf(VALUE_SEPARATOR);
            return i < 0 ? new RalnotixMsg(text) : new RalnotixMsg(text.Substring(0, i), text.Substring(i + 1));
        }

        public override string ToString()
        {
            return Value == null ? Cmd : Cmd + VALUE_SEPARATOR + Value;
        }
    }
}
