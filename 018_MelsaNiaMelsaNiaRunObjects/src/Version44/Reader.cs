/*
 * Tracks a physical reader's link state, active state and reader-state list, and publishes a
 * combined state to StatesManager when they change. A link change resets the active state to
 * UNKNOWN, and reader-state lists are accepted only while ACTIVE. Publishing shows the link state,
 * or else the active state, and shows the reader states only under LINK_SET and ACTIVE. The access
 * packets read the alarm and door-cracked checks and the output and factor helpers.
 */
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    /// <summary>
    /// Представляет собой считыватель Lnp, Senera. Способен обрабатывать пользовательскую реакцию.
    /// </summary>
    public class Reader : BaseReader
    {
        LinkState _state;

        ActiveState _activeState = ActiveState.UNKNOWN;

        List<ReaderState> _readerStates = new List<ReaderState>();

        public Reader(DRAREREX.Misc.Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender)
        {            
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

            // Any link change resets the active state, so the next ACTIVE report counts as a
            // change and republishes. Only LINK_LOST and UPDATING also drop the reader states and
            // publish at once; other link states wait for an active-state update.
            _activeState = ActiveState.UNKNOWN;
            _state = newState;
            
            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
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
            // Lists arriving while the reader is not ACTIVE are dropped. With _ignore_link_lost
            // set to 1, Remove succeeds only if LINK_LOST is present, so LINK_SET is appended only
            // in that case. This changes the caller's list in place.
            if (_activeState != ActiveState.ACTIVE)
                return;
                        
            // если нужно, то заменяем состояние "Обрыв связи с считывателем" на "Связь установлена". Фактически - "Объект в норме"
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST) )
                readerStates.Add(ReaderState.LINK_SET);

            // The comparison is order-sensitive, and the list instance passed in is kept, not a
            // copy.
            if (_readerStates.SequenceEqual(readerStates))
                return;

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

        internal override void UpdateParamInCore(string paramName, string paramValue)
        {
            // Skips the call when the local parameter already holds the value. Only _FwVersion and
            // _marker are then stored locally, so other names keep differing and are sent to Core
            // again on every call.
            if ( _parameters.GetParam(paramName) == paramValue )
                return;

            // отправляем сообщение в Core            
            var fields = new Dictionary<string, object> { { paramName, paramValue } };
            _messageSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(IntellectType, IntellectId, fields));

            if (paramName == "_FwVersion" || paramName == "_marker")
            {
                _parameters.SetParam(paramName, paramValue);                
            }
        }
        
        private void sendCurrentStateInIntellect()
        {
            // Outside LINK_SET, the reader states and active state are reset and only the link
            // state name is published.
            if (_state != LinkState.LINK_SET)
            {
                _readerStates.Clear();
                _activeState = ActiveState.UNKNOWN;
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());            
                return;
            }

            // A connected reader that is not ACTIVE publishes its active state name instead.
            if (_activeState != ActiveState.ACTIVE)
            {
                _readerStates.Clear();           
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());            
                return;
            }

            var states = new List<ReaderState>(_readerStates);

            // LINK_SET is dropped only when other states accompany it. For example, [LINK_SET,
            // ALARM] publishes ALARM, while [LINK_SET] alone stays; an empty result publishes
            // nothing.
            if (_readerStates.Count > 1)
                states.RemoveAll(v => v == ReaderState.LINK_SET);

            if ( states.Count > 0)
            {
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(states.ToArray(), tmp => tmp.ToString()));
            }
        }

        /// <summary>
        /// Reports not connected when no reader states are known or LINK_LOST is among them; it
        /// never returns null.
        /// </summary>
        internal override bool? IsConnected()
        {
            if (_readerStates.Count == 0)
                return false;

            if (_readerStates.Contains(ReaderState.LINK_LOST))
                return false;

            return true;
        }

        internal int GetOutput2Number()
        {
            // A zero _output2 means unset and falls back to _output; for example, _output2 0 with
            // _output 1 gives 1.
            var value = Parameters.GetParamAsInt32("_output2");
            return value == 0 ? Parameters.GetParamAsInt32("_output") : value;
        }

        internal int GetMultiplyFactor()
        {
            // A zero or negative factor becomes 10, which leaves the time unchanged in the
            // positive response's scaling.
            var value = Parameters.GetParamAsInt32("_multiplyFactor");
            return value <= 0 ? 10 : value;
        }
    }
}
