/*
 * Pairs a message with the earliest time it may be acted on, and gives a comparer that orders such
 * entries by that time and then by the message's hash code.
 */
using System;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class DelayedReact
    {
        internal DelayedReact(DRAREREX.Misc.Msg command, DateTime beginAfter)
        {
            Command = command;
            BeginAfter = beginAfter;
        }

        internal DRAREREX.Misc.Msg Command { get; private set; }

        internal DateTime BeginAfter { get; private set; }
    }

    internal class DelayedReactComparer : IComparer<DelayedReact>
    {
        /// <summary>
        /// Entries with equal times fall back to the Command hash codes. Two entries with the same
        /// time and the same hash compare as 0, so a sorted collection using this comparer treats
        /// them as one item.
        /// </summary>
        public int Compare(DelayedReact x, DelayedReact y)
        {
            var resDiffTime = x.BeginAfter.CompareTo(y.BeginAfter);
            if (resDiffTime != 0)
            {
                return resDiffTime;
            }

            var resHashCode = x.Command.GetHashCode();
            var resHashCode2 = y.Command.GetHashCode();
            if (resHashCode == resHashCode2)
            {
                return 0;
            }
            return resHashCode < resHashCode2 ? -1 : 1;
        }
    }
}
