/*
 * Tracks one output's link state and on/off state and reports a single combined state string to
 * StatesManager. LINK_LOST and UNKNOWN take priority over the on/off value. Otherwise ON or OFF is
 * sent, swapped when _invert_icon is 1. Setting Parameters rebuilds that mapping and resets the
 * link state to UNKNOWN, which is reported at once.
 */
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects
{
    public class Output : BaseChild
    {
        #region OutputState

        internal static class OutputState
        {
            internal const string ON = "ON";
            internal const string OFF = "OFF";
        }

        #endregion

        private LinkState _linkState;
        /// <summary>
        /// Null until the first UpdateState(bool), so until then only link states are reported.
        /// </summary>
        private bool? _state;
        private Dictionary<string, string> _physicalToIntellectState = new Dictionary<string, string>();

        public Output(Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender)
        {
            resetState();
        }

        internal override Msg Parameters
        {
            get { return base.Parameters; }
            set
            {
                base.Parameters = value;
                buildPhiysicalToIntellectStateDict();
                resetState();
            }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            UpdateState(newState);
        }

        /// <summary>
        /// Reports only on a change; e.g. moving from UNKNOWN to LINK_SET sends the stored on/off
        /// value if one is known and nothing otherwise.
        /// </summary>
        internal override void UpdateState(LinkState newLinkState)
        {
            if (_linkState != newLinkState)
            {
                _linkState = newLinkState;
                updateStateInIntellect();
            }
        }

        internal void UpdateState(bool state)
        {
            if (_state != state)
            {
                _state = state;
                updateStateInIntellect();
            }
        }

        private void buildPhiysicalToIntellectStateDict()
        {
            _physicalToIntellectState.Clear();
            // E.g. _invert_icon 1 maps ON to OFF and OFF to ON; any other value keeps both as they
            // are.
            var invertLogic = _parameters.GetParamAsInt32("_invert_icon") == 1;
            _physicalToIntellectState.Add(OutputState.ON, invertLogic ? OutputState.OFF : OutputState.ON);
            _physicalToIntellectState.Add(OutputState.OFF, invertLogic ? OutputState.ON : OutputState.OFF);
        }

        private void updateStateInIntellect()
        {
            switch (_linkState)
            {
                case LinkState.LINK_LOST:
                case LinkState.UNKNOWN:
                    sendNewStateToIntellect(_linkState.ToString());
                    return;
                default:
                    break;
            }

            if (!_state.HasValue) return;
            sendNewStateToIntellect(_state.Value ? OutputState.ON : OutputState.OFF);
        }

        /// <summary>
        /// Strings missing from the map, such as LINK_LOST or UNKNOWN, are sent unchanged.
        /// </summary>
        private void sendNewStateToIntellect(string newIntellectState)
        {
            string converted;
            if (_physicalToIntellectState.TryGetValue(newIntellectState, out converted))
            {
                newIntellectState = converted;
            }

            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, newIntellectState);
        }

        /// <summary>
        /// Also runs in the constructor, so a new output reports UNKNOWN straight away.
        /// </summary>
        private void resetState()
        {
            _linkState = LinkState.UNKNOWN;
            updateStateInIntellect();
        }
    }
}
