// Small helpers the driver's files import from namespace Extentions (declared nowhere; written
// from their callers).
using System;
using System.Collections.Generic;
using System.Text;
using DRAREREX.Misc;

namespace Extentions
{
    static class ObjectExtentions
    {
        /// <summary>A value of a reference type from an event's fields; false when absent or of another type.</summary>
        internal static bool TryGetReferenceValue<T>(this IDictionary<string, object> source, string key, out T value) where T : class
        {
            object raw;
            value = source.TryGetValue(key, out raw) ? raw as T : null;
            return value != null;
        }

        /// <summary>A value type from an event's fields, converted (JSON numbers come as long or double); false when absent or null.</summary>
        internal static bool TryGetNonNullableValue<T>(this IDictionary<string, object> source, string key, out T value) where T : struct
        {
            object raw;
            value = default(T);
            if (!source.TryGetValue(key, out raw) || raw == null)
                return false;
            try
            {
                value = (T)Convert.ChangeType(raw, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException) { return false; }
            catch (InvalidCastException) { return false; }
            catch (OverflowException) { return false; }
        }

        internal static string ToBase64(this string source)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(source ?? string.Empty));
        }

        /// <summary>A parameter parsed by the given parser; default(T) when absent or unparsable.</summary>
        internal static T GetParamAs<T>(this Msg message, string name, Func<string, T> parse)
        {
            var text = message.GetParam(name);
            if (string.IsNullOrWhiteSpace(text))
                return default(T);
            try { return parse(text); }
            catch (FormatException) { return default(T); }
            catch (OverflowException) { return default(T); }
        }

    }
}

namespace QuadeDor
{
    public static class StringExtentions
    {
        /// <summary>The text of a Base64 value made by ToBase64.</summary>
        public static string FromBase64(this string source)
        {
            return string.IsNullOrEmpty(source) ? string.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(source));
        }

        internal static void Raise<T>(this EventHandler<T> handler, object sender, T args)
        {
            if (handler != null)
                handler(sender, args);
        }
    }
}
