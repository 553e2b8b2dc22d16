/*
 * Tracks, per person id, the zone the person is in and a door state, and answers pass requests
 * from that record. CanPass answers ACK, NACK or LOCAL and opens a timed window on ACK.
 * OnGetGateInfo then reports the gate's outcome, moving the zone on success and locking the entry
 * either way. UpdatePersonZone moves a known person directly, and Reset marks every entry
 * Undefined. One process-wide instance from Get holds the dictionary, and every public method
 * takes the same lock, so checks and updates on one entry do not interleave.
 */
using System;
using System.Collections.Generic;

namespace Valnotra.ValnotraRun.Objects
{
    class ApbServer
    {
        private static ApbServer _inst;
        private readonly object _lockObj = new object();
        /// <summary>
        /// Entries stay until CanPass sees the person's flag off; Reset keeps them.
        /// </summary>
        private readonly Dictionary<uint, PersonEntry> _personGuidToInfo = new Dictionary<uint, PersonEntry>();

        /// <summary>
        /// Per-person record: State becomes Unlocked after an ACK, Locked after the gate's report
        /// and Undefined after Reset.
        /// </summary>
        internal class PersonEntry
        {
            internal enum DoorState
            {
                Undefined,
                Locked,
                Unlocked
            }

            internal uint Guid;
            internal DoorState State;
            internal uint CurrentZone;
            /// <summary>
            /// The earliest moment at which a repeated request from the same zone can be granted
            /// again.
            /// </summary>
            internal DateTime TransitionTime;

            public override string ToString()
            {
                return String.Format("Guid: {0} State: {1} CurrentZone: {2} TransitionTime: {3}", Guid, State, CurrentZone, TransitionTime);
            }
        }

        private ApbServer() { }

        internal static ApbServer Get()
        {
            if (_inst == null)
            {
                _inst = new ApbServer();
            }
            return _inst;
        }

        /// <summary>
        /// Returns LOCAL when either switch is off; otherwise the answer depends on the stored
        /// entry.
        /// </summary>
        internal CanPassResult CanPass(uint guid, uint oldZone, uint newZone, uint unlockPkdTime, uint processMaxTimeMs, bool allControllersOnline, bool personApb)
        {
            lock (_lockObj)
            {
                // Answering LOCAL here leaves the entry untouched, while a person whose flag is
                // off also loses the entry, so tracking restarts fresh.
                if (!allControllersOnline)
                {
                    log("CanPass: LOCAL Not every controller online");
                    return CanPassResult.LOCAL;
                }

                if (!personApb)
                {
                    _personGuidToInfo.Remove(guid);
                    log("CanPass: LOCAL Person's APB is off");
                    return CanPassResult.LOCAL;
                }

                // Window length in ms, e.g. unlockPkdTime 5 and processMaxTimeMs 2000 give
                // 5*1000+2000 = 7000.
                uint timeoutMs = unlockPkdTime * 1000 + processMaxTimeMs;
                // A first-seen person is granted at once and recorded in oldZone as Unlocked, with
                // the window starting now.
                if (!_personGuidToInfo.ContainsKey(guid))
                {
                    var personEntry = new PersonEntry
                    {
                        Guid = guid,
                        State = PersonEntry.DoorState.Unlocked,
                        CurrentZone = oldZone,
                        TransitionTime = DateTime.Now.AddMilliseconds(timeoutMs),
                    };
                    _personGuidToInfo[guid] = personEntry;
                    logCanPassResult("New guid", CanPassResult.ACK, personEntry, guid);
                    return CanPassResult.ACK;
                }

                PersonEntry pe = _personGuidToInfo[guid];

                switch (pe.State)
                {
                    // After Reset the person stays Undefined, and so gets LOCAL, until
                    // OnGetGateInfo locks the entry again.
                    case PersonEntry.DoorState.Undefined:
                        return CanPassResult.LOCAL;
                    case PersonEntry.DoorState.Locked:
                        // From Locked, only a request from the recorded zone is granted; that
                        // request reopens the window and unlocks.
                        if (oldZone == pe.CurrentZone)
                        {
                            pe.TransitionTime = DateTime.Now.AddMilliseconds(timeoutMs);
                            logCanPassResult("Correct zone", CanPassResult.ACK, pe, guid);
                            pe.State = PersonEntry.DoorState.Unlocked;
                            return CanPassResult.ACK;
                        }
                        else
                        {
                            logCanPassResult("Incorrect zone", CanPassResult.NACK, pe, guid);
                            return CanPassResult.NACK;
                        }
                    case PersonEntry.DoorState.Unlocked:
                        // An entry that is still Unlocked has had no gate report since the last
                        // ACK.
                        if (oldZone != pe.CurrentZone)
                        {
                            logCanPassResult("Unlocked door, Incorrect zone", CanPassResult.NACK, pe, guid);
                            return CanPassResult.NACK;
                        }

                        log("CanPass: Compare: now: {0}  actual time: {1}", DateTime.Now, pe.TransitionTime);
                        // A repeat inside the window is refused: with a 7000 ms window, a second
                        // request 3 s after the ACK gets NACK, while one 8 s after gets ACK and
                        // restarts the window.
                        if (DateTime.Now < pe.TransitionTime)
                        {
                            logCanPassResult("Exceed transition time", CanPassResult.NACK, pe, guid);
                            return CanPassResult.NACK;
                        }

                        pe.TransitionTime = DateTime.Now.AddMilliseconds(timeoutMs);
                        logCanPassResult("Correct transition time", CanPassResult.ACK, pe, guid);
                        return CanPassResult.ACK;
                    default:
                        throw new InvalidOperationException("Unknow state of door");
                }
            }
        }


        /// <summary>
        /// Type 1 counts as a completed passage and moves the person to newZone, while any other
        /// type keeps the zone. Both lock the entry, so the next CanPass is judged by zone. Unknown
        /// ids are ignored.
        /// </summary>
        internal void OnGetGateInfo(uint type, uint guid, uint newZone)
        {
            lock (_lockObj)
            {
                if (!_personGuidToInfo.ContainsKey(guid))
                {
                    logOnGetGateInfo("guid is not found Guid: {0}", guid);
                    return;
                }
                PersonEntry pe = _personGuidToInfo[guid];
                if (type == 1)
                {
                    logOnGetGateInfo("ACK guid: {0} newZone: {1}", guid, newZone);
                    pe.CurrentZone = newZone;
                }
                else
                {
                    logOnGetGateInfo("NACK guid: {0}", guid);
                }

                pe.State = PersonEntry.DoorState.Locked;
            }
        }

        /// <summary>
        /// Ids with no entry are ignored, so this method never starts tracking anyone.
        /// </summary>
        internal void UpdatePersonZone(uint guid, uint newZone)
        {
            lock (_lockObj)
            {
                if (_personGuidToInfo.ContainsKey(guid))
                {
                    _personGuidToInfo[guid].CurrentZone = newZone;
                    log("UpdatePersonZone: guid: {0} zone: {1}", guid, newZone);
                }
            }
        }

        /// <summary>
        /// Entries are kept but marked Undefined, which makes CanPass answer LOCAL for them.
        /// </summary>
        internal void Reset()
        {
            lock (_lockObj)
            {
                log("Reset");
                foreach (var pair in _personGuidToInfo)
                {
                    pair.Value.State = PersonEntry.DoorState.Undefined;
                }
            }
        }

        private void log(string fmtString, params object[] parameters)
        {
            Program.Log.InfoFormat("ApbServer: " + fmtString, parameters);
        }

        private void logOnGetGateInfo(string message, params object[] parameters)
        {
            log("OnGetGateInfo" + message, parameters);
        }

        private void logCanPassResult(string message, CanPassResult result, PersonEntry pe, uint guid)
        {
            log("CanPass: {0} {1} {2} {3}", result, message, pe, describePass(guid));
        }

        private string describePass(uint guid)
        {
            return string.Format("PassInfo: Guid: {0}", guid);
        }
    }
}
