// Suspicious-behaviour check of online access (declared nowhere in the part): written from its
// callers in Version46. A person who passed a reader is suspicious at that reader again until the
// reader's _susp_behavior_time (seconds, 0 = no check) has passed, unless the person carries
// exept_susp_beh.
using System;
using System.Collections.Generic;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class SuspiciousBehaviorChecker
    {
        private static readonly SuspiciousBehaviorChecker _instance = new SuspiciousBehaviorChecker();
        private readonly object _lock = new object();
        private readonly Dictionary<Tuple<string, string>, DateTime> _lastPasses = new Dictionary<Tuple<string, string>, DateTime>();

        internal static SuspiciousBehaviorChecker Instance { get { return _instance; } }

        /// <summary>Records a pass of the person at the reader.</summary>
        internal void OnPass(User user, BaseChild reader, DateTime time)
        {
            if (user == null || reader == null) return;
            lock (_lock)
                _lastPasses[Tuple.Create(user.Id, reader.IntellectId)] = time;
        }

        internal bool IsBehaviorSuspecious(string userId, BaseChild reader)
        {
            int seconds = reader.Parameters.GetParamAsInt32(ReaderParams.SUSP_BEHAVIOR_TIME);
            if (seconds <= 0) return false;
            User user;
            string except;
            if (SprParser.Get().IntellectUsers.TryGetValue(userId, out user) &&
                user.ExtendedParams.TryGetValue(PersonParams.EXEPT_SUSP_BEH, out except) && except == "1")
                return false;
            lock (_lock)
            {
                DateTime last;
                return _lastPasses.TryGetValue(Tuple.Create(userId, reader.IntellectId), out last) &&
                       (DateTime.Now - last).TotalSeconds < seconds;
            }
        }
    }
}
