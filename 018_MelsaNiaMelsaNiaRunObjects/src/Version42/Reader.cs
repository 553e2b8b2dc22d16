/*
 * Tracks a reader's link state, active state and list of reader states, and publishes the combined
 * state to StatesManager under its IntellectType and IntellectId. A link change resets the active
 * state, and LINK_LOST or UPDATING also clears the reader states. Active and reader states are
 * published as such only while the link is LINK_SET.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using DRAREREX.Objects.Core;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    ///     Считыватель
    /// </summary>
    public class Reader : BaseReader
    {
        #region Static fields and constants

        /// <summary>
        /// Starts UNKNOWN and is reset to UNKNOWN on every link-state change.
        /// </summary>
        private ActiveState _activeState = ActiveState.UNKNOWN;

        /// <summary>
        /// Starts at the default LinkState member, which the constructor publishes.
        /// </summary>
        private LinkState _state;
        private List<ReaderState> _readerStates = new List<ReaderState>();
        #endregion Static fields and constants

        #region Constructor, Destructor

        public Reader(Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender)
        {
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
        }

        #endregion Constructor, Destructor

        #region Properties

        internal ActiveState Active { get { return _activeState; } }

        internal override Msg Parameters
        {
            get { return base.Parameters; }
            set { base.Parameters = value; }
        }

        #endregion Properties

        #region State management

        #region Update state

        internal override void ParentStateUpdated(LinkState newState)
        {
            UpdateState(newState);
        }

        internal override void UpdateState(LinkState newState)
        {
            if (_state == newState)
            {
                return;
            }

            _activeState = ActiveState.UNKNOWN;
            _state = newState;
            // Only LINK_LOST and UPDATING publish here; a change to any other link state is not
            // published until the active state changes.
            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
            {
                _readerStates = new List<ReaderState>();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
            }
        }

        internal void UpdateState(ActiveState newActiveState)
        {
            if (_activeState == newActiveState)
            {
                return;
            }

            _activeState = newActiveState;
            sendCurrentStateInIntellect();
        }

        internal void UpdateReaderState(List<ReaderState> readerStates)
        {
            // Reader states that arrive before the reader is ACTIVE are dropped.
            if (_activeState != ActiveState.ACTIVE)
            {
                return;
            }

            // With _ignore_link_lost set to 1, one LINK_LOST is removed and LINK_SET is appended
            // to the caller's list, which is changed in place.
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
            {
                readerStates.Add(ReaderState.LINK_SET);
            }

            // SequenceEqual compares in order, so the same states in another order count as a
            // change.
            if (_readerStates.SequenceEqual(readerStates))
            {
                return;
            }

            // Keeps the caller's list itself, not a copy.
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
            if (_parameters.GetParam(paramName) == paramValue)
                return;

            Dictionary<string, object> newParams = new Dictionary<string, object>();
            newParams.Add(paramName, paramValue);
            _messageSender.SendEvent(JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(IntellectType, IntellectId, newParams));

            // Only _FwVersion and _marker are stored locally; other names keep their cached value,
            // so the comparison above still uses the old value on the next call.
            if (paramName == "_FwVersion" || paramName == "_marker")
                _parameters.SetParam(paramName, paramValue);
        }

        private void sendCurrentStateInIntellect()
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
                // LINK_SET is left out when other states are present: [LINK_SET, ALARM] publishes
                // only ALARM, [LINK_SET] alone is published as it is, and an empty list publishes
                // nothing.
                List<ReaderState> states = new List<ReaderState>(_readerStates);
                if(_readerStates.Count > 1)
                {
                    states.RemoveAll(v => v == ReaderState.LINK_SET);
                }
                if(states.Count > 0)
                { 
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, 
                    Array.ConvertAll(states.ToArray(), tmp => tmp.ToString()));
                }
            }
        }

        internal override bool? IsConnected()
        {
            // With no reader states received yet, the reader counts as disconnected.
            if (_readerStates.Count == 0)
            {
                return false;
            }
            if (_readerStates.Contains(ReaderState.LINK_LOST))
            {
                return false;
            }
            return true;
        }

        #endregion Update state

        #endregion State management

        #region Misc methods

        internal int GetOutput2Number()
        {
            int output2 = Parameters.GetParamAsInt32("_output2");
            // An _output2 of 0 falls back to _output; _output2 0 and _output 3 give 3.
            return (output2 == 0) ? Parameters.GetParamAsInt32("_output") : output2;
        }

        internal int GetMultiplyFactor()
        {
            int mFactor = Parameters.GetParamAsInt32("_multiplyFactor");
            // A factor of zero or less becomes 10.
            return (mFactor <= 0) ? 10 : mFactor;
        }
        #endregion Misc methods
    }
}
