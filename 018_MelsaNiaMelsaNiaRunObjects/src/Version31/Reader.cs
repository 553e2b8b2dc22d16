/*
 * Tracks the link and activity state of a Version31 reader and reports a state string to
 * StatesManager under its IntellectType and IntellectId. A change of link state resets activity to
 * UNKNOWN. Activity changes, and reader-state lists accepted only while ACTIVE, trigger a report
 * through sendCurrentStateInIntellect. Reader-state lists are compared in order, and a report is
 * sent only when they differ.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version31 {
    public class Reader : BaseReader {
        private LinkState _state;
        private ActiveState _activeState = ActiveState.UNKNOWN;
        private List<ReaderState> _readerStates = new List<ReaderState>();

        public Reader(Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender) {
            // Reports the initial link state, which is the enum's default value until UpdateState
            // changes it.
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
        }

        internal ActiveState Active {
            get { return _activeState; }
        }

        internal override Msg Parameters {
            get { return base.Parameters; }
            set { base.Parameters = value; }
        }

        internal override void ParentStateUpdated(LinkState newState) {
            UpdateState(newState);
        }

        /// <summary>
        /// Only LINK_LOST and UPDATING are reported here, and both clear the stored reader states.
        /// Any other new state, LINK_SET included, is stored silently. It is shown at the next
        /// activity or reader-state report.
        /// </summary>
        internal override void UpdateState(LinkState newState) {
            if (_state == newState)
                return;
            // Activity has to be reported afresh after any link change, so it is reset before the
            // new link state is stored.
            _activeState = ActiveState.UNKNOWN;

            _state = newState;

            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING) {
                _readerStates = new List<ReaderState>();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
            }
        }

        /// <summary>
        /// Reports only on a real change. While the link isn't LINK_SET, the report itself resets
        /// activity back to UNKNOWN.
        /// </summary>
        internal void UpdateState(ActiveState newActiveState) {
            if (_activeState == newActiveState)
                return;

            _activeState = newActiveState;
            sendCurrentStateInIntellect();
        }

        internal void UpdateReaderState(List<ReaderState> readerStates) {
            if (_activeState != ActiveState.ACTIVE)
                return;

            // When _ignore_link_lost is 1, one LINK_LOST entry in the caller's list is swapped for
            // LINK_SET appended at the end. For example, [LINK_LOST, RELAY_UNLOCK] becomes
            // [RELAY_UNLOCK, LINK_SET]. List.Remove drops only the first occurrence.
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
                readerStates.Add(ReaderState.LINK_SET);
            // The comparison is order-sensitive, so the same states in a new order count as a
            // change. The caller's list object itself is then kept, not a copy.
            if (_readerStates.SequenceEqual(readerStates))
                return;

            _readerStates = readerStates;
            sendCurrentStateInIntellect();
        }

        /// <summary>
        /// Not connected when the link is lost; unknown when the link is not set or the reader is not
        /// active; otherwise connected whenever no LINK_LOST is recorded, including when the list is empty.
        /// </summary>
        internal override bool? IsConnected() {
            if (_state == LinkState.LINK_LOST)
                return false;
            if (_state != LinkState.LINK_SET || _activeState != ActiveState.ACTIVE)
                return null;
            return !_readerStates.Contains(ReaderState.LINK_LOST);
        }

        /// <summary>
        /// Reports in priority order: the link state if it isn't LINK_SET, else the activity if it
        /// isn't ACTIVE, else the reader states.
        /// </summary>
        private void sendCurrentStateInIntellect() {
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

            // Works on a copy. With more than one entry, LINK_SET entries are dropped, so
            // [LINK_SET, RELAY_UNLOCK] is reported as RELAY_UNLOCK while a lone [LINK_SET] stays.
            // An empty result, as from [LINK_SET, LINK_SET], sends nothing.
            var rdrs = new List<ReaderState>(_readerStates);
            if (_readerStates.Count > 1)
                rdrs.RemoveAll(v => v == ReaderState.LINK_SET);

            if (rdrs.Count > 0)
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(rdrs.ToArray(), tmp => tmp.ToString()));
        }
    }
}
