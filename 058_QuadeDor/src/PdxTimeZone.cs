/*
 * Wraps a Timezone with a label cut to 16 characters from its "name" parameter, plus its first two
 * intervals.
 */
using System;
using System.Linq;
using JaldeRen;

namespace QuadeDor
{
    internal class PdxTimeZone : PdxObject<Timezone>
    {
        internal string Label { get; private set; }
        internal Timezone.Interval IntervalA { get; private set; }
        internal Timezone.Interval IntervalB { get; private set; }

        private PdxTimeZone(Timezone timezone) : base(timezone)
        {
            string str; timezone.ExtendedParams.TryGetValue("name", out str);
            str = str ?? String.Empty;
            Label = str.Length > 16 ? str.Substring(0, 16) : str;

            IntervalA = timezone.Intervals.FirstOrDefault();
            IntervalB = timezone.Intervals.Skip(1).FirstOrDefault();
        }

        internal static PdxTimeZone Create(Timezone timezone)
        {
            // A timezone with no intervals yields null, so IntervalA is always set. IntervalB is
            // the type's default when only one interval exists.
            if (timezone == null || timezone.Intervals.Count == 0) return null;

            return new PdxTimeZone(timezone);
        }
    }
}
