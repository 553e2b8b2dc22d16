using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalroFen.Infrastructure
{
    /// <summary>
    /// Holds per-entry class and PIN settings with value equality over all five fields. Equals,
    /// GetHashCode and the two operators agree, so instances behave as value keys and compare by
    /// content. BISParmsExt stores a Guid-keyed dictionary of these as a JSON string and reads it
    /// back. An empty dictionary is stored as an empty string, and an empty or non-string value
    /// reads back as an empty dictionary, so empty values round-trip.
    /// </summary>
    internal class BISParms : IEquatable<BISParms>, ICloneable
    {
        public String ClassId { get; set; }
        public String ClassName { get; set; }
        public String ClassBase { get; set; }
        public String PIN { get; set; }
        public DateTime? PINValidUntil { get; set; }

        /// <summary>
        /// Builds a new instance with the same five values; a null value stays null.
        /// </summary>
        public Object Clone()
        {
            return new BISParms
            {
                ClassId = this.ClassId?.Clone() as String,
                ClassName = this.ClassName?.Clone() as String,
                ClassBase = this.ClassBase?.Clone() as String,
                PIN = this.PIN?.Clone() as String,
                PINValidUntil = this.PINValidUntil != null ? this.PINValidUntil.Value : (DateTime?)null
            };
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as BISParms);
        }
        /// <summary>
        /// Strings are compared by value. PINValidUntil is compared only when both sides have a
        /// value, and a value on only one side means the two are not equal. DateTime equality
        /// compares ticks, not Kind.
        /// </summary>
        public bool Equals(BISParms other)
        {
            if (other == null) return false;
            if (this.ClassId != other.ClassId) return false;
            if (this.ClassName != other.ClassName) return false;
            if (this.ClassBase != other.ClassBase) return false;
            if (this.PIN != other.PIN) return false;
            if (this.PINValidUntil.HasValue != other.PINValidUntil.HasValue) return false;
            if (!this.PINValidUntil.HasValue) return true;
            if (this.PINValidUntil.Value != other.PINValidUntil.Value) return false;
            return true;
        }

        /// <summary>
        /// Combines the same five fields as Equals in an unchecked block, so overflow wraps instead
        /// of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = -1427218706;
                hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(ClassId);
                hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(ClassName);
                hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(ClassBase);
                hashCode = hashCode * -1521134295 + EqualityComparer<String>.Default.GetHashCode(PIN);
                hashCode = hashCode * -1521134295 + EqualityComparer<DateTime?>.Default.GetHashCode(PINValidUntil);
                return hashCode;
            }
        }
        /// <summary>
        /// EqualityComparer handles nulls: two nulls are equal, and a null on one side only is not.
        /// </summary>
        public static bool operator ==(BISParms left, BISParms right) => EqualityComparer<BISParms>.Default.Equals(left, right);
        public static bool operator !=(BISParms left, BISParms right) => !(left == right);
    }

    internal static class BISParmsExt
    {
        /// <summary>
        /// Null or empty input gives String.Empty rather than "{}".
        /// </summary>
        internal static Object Serialize(this Dictionary<Guid, BISParms> obj) => obj == null || obj.Count == 0 ? String.Empty : JsonConvert.SerializeObject(obj);
        /// <summary>
        /// Any value that is not a string, or is blank, gives a new empty dictionary instead of
        /// throwing.
        /// </summary>
        internal static Dictionary<Guid, BISParms> Deserialize(this Object obj) => String.IsNullOrWhiteSpace(obj as String) ? new Dictionary<Guid, BISParms>() : JsonConvert.DeserializeObject<Dictionary<Guid, BISParms>>(obj as String);
    }
}
