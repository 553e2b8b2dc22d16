/*
 * Tracks a physical reader's link state, active state and reported reader states, and publishes a
 * summary to StatesManager. Link changes reset the active state and, on LINK_LOST or UPDATING,
 * clear the reader states; active-state changes and polled reader states then decide what is sent.
 * ACTIVE can only persist while the link is LINK_SET, because any link change resets it and
 * publishing under another link state resets it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public class Reader : BaseReader
    {
        LinkState _state;
        ActiveState _activeState = ActiveState.UNKNOWN;
        List<ReaderState> _readerStates = new List<ReaderState>();

        /// <summary>
        /// Publishes the default LinkState value until a link update arrives.
        /// </summary>
        public Reader(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
        {
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
        }

        internal override Msg Parameters
        {
            get { return base.Parameters; }
            set { base.Parameters = value; }
        }
        internal ActiveState Active
        {
            get { return _activeState; }
        }
        internal override void ParentStateUpdated(LinkState newState)
        {
            UpdateState(newState);
        }
        internal override void UpdateState(LinkState newState)
        {
            if (_state == newState)
                return;

            // Resetting to UNKNOWN keeps the duplicate check from swallowing the next active-state
            // report after a link change.
            _activeState = ActiveState.UNKNOWN; //сброс, когда потеряли-восстановили канал связи
            _state = newState;
            /* if we have a connection with controller, let's leave StatesManager to track states in intellect, 
             otherwise let's inform that controller has changed its states */
            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
            {
                _readerStates = new List<ReaderState>(); //сброс, когда потеряли канал связи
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
        /// <summary>
        /// Stores the caller's list itself, not a copy, and may alter it, so callers must not reuse
        /// the list they pass.
        /// </summary>
        internal void UpdateReaderState(List<ReaderState> readerStates)
        {
            if (_activeState != ActiveState.ACTIVE)
                return; //контроллер будет макросом, он не опрашивает.

            // Remove drops only the first LINK_LOST; with _ignore_link_lost at 1, [ALARM,
            // LINK_LOST] becomes [ALARM, LINK_SET].
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
                readerStates.Add(ReaderState.LINK_SET);

            // SequenceEqual is order-sensitive, so reordered states are republished.
            if (_readerStates.SequenceEqual(readerStates))
                return; //ничего не поменялось

            _readerStates = readerStates;
            sendCurrentStateInIntellect();
        }
        internal bool IsAlarmActive()
        {
            return _readerStates.Contains(ReaderState.ALARM);
        }
        internal bool IsDoorCrackedActive()
        {
            return _readerStates.Contains(ReaderState.DOOR_CRACKED);
        }

        private void sendCurrentStateInIntellect()
        {
            if (_state != LinkState.LINK_SET)
            {
                _readerStates.Clear();
                _activeState = ActiveState.UNKNOWN; //потерялся - сброс

                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString()); //LINK_LOST или UPDATING, который формируется не здесь
                return;
            }

            if (_activeState != ActiveState.ACTIVE)
            {
                _readerStates.Clear();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString()); //LOCK, UNLOCK
                return;
            }

            var states = new List<ReaderState>(_readerStates);

            // LINK_SET is dropped only when other states are present: [LINK_SET, ALARM] sends
            // ALARM, [LINK_SET] alone sends LINK_SET, and an empty list sends nothing.
            if (_readerStates.Count > 1)
                states.RemoveAll(v => v == ReaderState.LINK_SET);

            if (states.Count > 0)
                StatesManager.Inst.UpdateState(IntellectType, IntellectId,
                    Array.ConvertAll(states.ToArray(), (tmp => tmp.ToString())));
        }
    }
}
