/*
 * Holds one named reading as three strings (name, value and unit) with value equality. Two
 * instances match only when all three strings are equal, compared ordinally and case-sensitively,
 * and the hash mixes the same three fields so equal instances hash alike.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using System.Collections.Concurrent;

namespace QuadeDor
{
    /// <summary>
    /// Структура параметра ДС (опрос)
    /// </summary>
    internal struct AnalogParam : IEquatable<AnalogParam>
    {
        internal string Name;
        internal string Value;
        internal string Unit;

        /// <summary>
        /// Null arguments become empty strings, so a constructed instance never holds null. A
        /// default(AnalogParam) still has null fields, which the comparer-based hash below accepts.
        /// </summary>
        internal AnalogParam(string name, string value, string unit = "")
        {
            Name = name ?? string.Empty;
            Value = value ?? string.Empty;
            Unit = unit ?? string.Empty;
        }

        public bool Equals(AnalogParam other)
        {
            return Name == other.Name && Value == other.Value && Unit == other.Unit;
        }

        public override bool Equals(object obj)
        {
            return obj is AnalogParam && Equals((AnalogParam)obj);
        }

        public override int GetHashCode()
        {
            var hashCode = -274648953;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Value);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Unit);
            return hashCode;
        }

        public static bool operator ==(AnalogParam c1, AnalogParam c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(AnalogParam c1, AnalogParam c2)
        {
            return !c1.Equals(c2);
        }
    }
}
