// Stand-in for the idk module host framework (middleware/formatter/time interfaces, the user store
// and its comparer) and the boilerplate data model (persons, users, card identifiers), which can't
// be had: only the members part 013 calls. Msg values that are objects (a Person, an IIdentifier)
// are kept beside the message by MsgExtension.Set and read back by Get.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using dralaria.boilerplate.data.enumeration;
using dralaria.boilerplate.data.model;
using dralaria.idk.module.proto.detail;
using DRAREREX.Misc;

namespace dralaria.boilerplate.data.enumeration
{
    public enum CardFormat { Wiegand, SmartCard, TouchMemory }
}

namespace dralaria.boilerplate.data.model
{
    public interface IIdentifier { }
    public sealed record Identifier<T>(T Id) : IIdentifier;
    public sealed record Wiegand(int Facility, int Card);
    public sealed record SmartCard(string Card);
    public sealed record TouchMemory(string Id);
    public sealed record Person(string Bio);

    public class User
    {
        public string Id { get; set; }
        public string Uid { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> ExtendedParams { get; } = new Dictionary<string, string>();
        public List<IIdentifier> Identifiers { get; } = new List<IIdentifier>();
    }
}

namespace dralaria.idk.module.proto.detail
{
    public readonly record struct FormattedIdentifier(string Facility, string Card);
}

namespace dralaria.idk.module.interfaces
{
    public interface IIdkMiddleware
    {
        bool NeedProcessed(Msg msg);
        void Processed(ref Msg msg);
    }

    public interface IIdentifierFormatter
    {
        FormattedIdentifier ToFormattedIdentifier(IIdentifier identifier, CardFormat format);
    }
}

namespace dralaria.idk.module.services.validation
{
    public interface ITimeCorrectionService
    {
        DateTime CorrectTime(DateTime time);
    }
}

namespace dralaria.idk.module.services.handlers
{
    /// <summary>The core's persons, by core id.</summary>
    public class DataService
    {
        public Dictionary<string, User> IntellectUsers { get; } = new Dictionary<string, User>();
    }

    public static class SprComparer
    {
        public static bool Compare(User user, string uid)
        {
            return user != null && string.Equals(user.Uid, uid, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A user matches when one of his identifiers equals the one read.</summary>
        public static bool Compare(User user, IIdentifier identifier, CardFormat format)
        {
            return user != null && user.Identifiers.Contains(identifier);
        }
    }
}

namespace dralaria.lib.driver.extension
{
    public static class MsgExtension
    {
        static readonly ConditionalWeakTable<Msg, Dictionary<string, object>> objects = new ConditionalWeakTable<Msg, Dictionary<string, object>>();

        /// <summary>Puts an object value (a Person, an IIdentifier) into the message.</summary>
        public static void Set(this Msg msg, string name, object value)
        {
            objects.GetOrCreateValue(msg)[name] = value;
            msg.SetParam(name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>The object value set under name, else the text parameter, else null.</summary>
        public static object Get(this Msg msg, string name)
        {
            Dictionary<string, object> values;
            object value;
            if (msg.ContainsParam(name) && objects.TryGetValue(msg, out values) && values.TryGetValue(name, out value))
                return value;
            return msg.ContainsParam(name) ? msg.GetParam(name) : null;
        }

        /// <summary>The value as T (enums by name or number), or def when absent or not convertible.</summary>
        public static T Get<T>(this Msg msg, string name, T def)
        {
            var value = msg.Get(name);
            if (value is T t)
                return t;
            if (value is string text && typeof(T).IsEnum)
            {
                try
                {
                    var e = Enum.Parse(typeof(T), text, true);
                    if (Enum.IsDefined(typeof(T), e))
                        return (T)e;
                }
                catch (ArgumentException) { }
            }
            return def;
        }
    }
}
