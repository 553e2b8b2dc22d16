/*
 * Tracks a reader on three levels, link state, active state and a list of reported reader states,
 * and publishes one combined state to the states manager. A link change resets the active state to
 * UNKNOWN. A lost or updating link also drops the reader-state list and is published at once.
 * Active-state changes, and reader-state lists accepted only while ACTIVE, go through
 * sendCurrentStateInIntellect. It publishes the link state unless the reader is linked, otherwise
 * the active state unless it is ACTIVE, otherwise the reader states.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    public class Reader : BaseReader
    {
        LinkState _state;
        ActiveState _activeState = ActiveState.UNKNOWN;
        List<ReaderState> _readerStates = new List<ReaderState>();
        public Reader(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
        {
            // Publishes the starting link state, the enum's default value, as soon as the reader
            // is created.
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
        }

        internal ActiveState Active { get { return _activeState; } }
        internal override Msg Parameters
        {
            get
            {
                return base.Parameters;
            }

            set
            {
                base.Parameters = value;
            }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            UpdateState(newState);
        }

        internal override void UpdateState(LinkState newState)
        {
            if (_state == newState)
                return;
            _activeState = ActiveState.UNKNOWN;
            _state = newState;
            // Other new link states, LINK_SET included, are not published here; they appear on the
            // next active-state or reader-state update.
            if(_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
            {
                _readerStates = new List<ReaderState>();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
            }
        }

        internal void UpdateState(ActiveState newActiveState)
        {
            if (_activeState == newActiveState)
                return;
            _activeState = newActiveState;
            sendCurrentStateInIntellect();
        }
        internal void UpdateReaderState(List<ReaderState> readerStates)
        {
            if (_activeState != ActiveState.ACTIVE)
                return;
            // With _ignore_link_lost equal to 1, the first LINK_LOST entry is swapped for
            // LINK_SET, so [LINK_LOST] becomes [LINK_SET]. The caller's list is changed in place
            // and then kept.
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
                readerStates.Add(ReaderState.LINK_SET);
            // Order counts: the same states in a different order are treated as a change.
            if (_readerStates.SequenceEqual(readerStates))
                return;
            _readerStates = readerStates;
            sendCurrentStateInIntellect();
        }

        internal override bool? IsConnected()
        {
            // An empty list yields true.
            return !_readerStates.Contains(ReaderState.LINK_LOST);
        }
        void sendCurrentStateInIntellect()
        {
            if (_state != LinkState.LINK_SET)
            {
                _readerStates.Clear();
                _activeState = ActiveState.UNKNOWN;
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
            }
            else if (_activeState != ActiveState.ACTIVE)
            {
                _readerStates.Clear();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());
            }
            else
            {
                // A lone state is sent as is. Otherwise LINK_SET entries are dropped, so
                // [LINK_SET, X] sends only X and [LINK_SET, LINK_SET] sends nothing.
                List<ReaderState> temp = _readerStates.Count == 1? _readerStates : _readerStates.FindAll(v => v != ReaderState.LINK_SET);
                if (temp.Count > 0)
                    StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(temp.ToArray(), tmp => tmp.ToString()));                
            }
        }
    }
}
