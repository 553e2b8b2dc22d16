/*
 * Tracks a physical reader's link state, active state and reported reader states, and publishes
 * one combined state to StatesManager. Link state outranks active state, and reader states are
 * shown only when the link is LINK_SET and the reader is ACTIVE. A link change clears active state
 * to UNKNOWN, so new reader states are ignored until UpdateState(ActiveState) sets ACTIVE again.
 */
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Assistants;

namespace MelsaNia.MelsaNiaRun.Objects.Version37 {
    public class Reader : BaseReader {
        LinkState _state;
        ActiveState _activeState = ActiveState.UNKNOWN;
        List<ReaderState> _readerStates = new List<ReaderState>();

        public Reader(Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender) {
            // Publishes the default LinkState value, because nothing has been assigned to _state
            // yet.
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
        }

        internal ActiveState Active { get { return _activeState; } }

        internal override Msg Parameters { get { return base.Parameters; } set { base.Parameters = value; } }

        internal override void ParentStateUpdated(LinkState newState) {
            this.UpdateState(newState);
        }

        /// <summary>
        /// Every link change resets the active state, but only LINK_LOST and UPDATING are published
        /// here; a change to LINK_SET is published when the next active state arrives.
        /// </summary>
        internal override void UpdateState(LinkState newState) {
            if (_state == newState) return;
            _activeState = ActiveState.UNKNOWN;
            _state = newState;
            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING) {
                _readerStates = new List<ReaderState>();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
            }
        }

        internal void UpdateState(ActiveState newActiveState) {
            if (_activeState == newActiveState) return;
            _activeState = newActiveState;
            sendCurrentStateInIntellect();
        }

        internal void UpdateReaderState(List<ReaderState> readerStates) {
            // Reader states are ignored unless the reader is ACTIVE.
            if (_activeState != ActiveState.ACTIVE) return;
            // With _ignore_link_lost set to 1, one LINK_LOST entry in the caller's own list is
            // replaced by LINK_SET, appended at the end.
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
                readerStates.Add(ReaderState.LINK_SET);
            // SequenceEqual compares by order, so the same states in a different order still
            // republish; the caller's list is kept, not copied.
            if (_readerStates.SequenceEqual(readerStates)) return;
            _readerStates = readerStates;
            sendCurrentStateInIntellect();
        }

        internal bool IsAlarmActive() { return _readerStates.Contains(ReaderState.ALARM); }

        internal bool IsDoorCrackedActive() { return _readerStates.Contains(ReaderState.DOOR_CRACKED); }

        void sendCurrentStateInIntellect() {
            if (_state != LinkState.LINK_SET) {
                _readerStates.Clear();
                _activeState = ActiveState.UNKNOWN;
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
                return;
            }
            if (_activeState != ActiveState.ACTIVE) {
                _readerStates.Clear();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());
                return;
            }
            List<ReaderState> currentReaderStates = new List<ReaderState>(_readerStates);
            // LINK_SET is dropped only when other states are present: [LINK_SET, ALARM] publishes
            // ALARM, while [LINK_SET] alone stays. An empty list publishes nothing.
            if (_readerStates.Count > 1)
                currentReaderStates.RemoveAll(v => v == ReaderState.LINK_SET);
            if (currentReaderStates.Count <= 0) return;
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, currentReaderStates.ToArray().ToList().
                ConvertAll(tmp => tmp.ToString()).ToArray());
        }
    }
}
