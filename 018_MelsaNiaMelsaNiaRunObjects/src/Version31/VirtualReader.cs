/*
 * Reports a virtual reader's state by combining the inherited link state with a relay flag. Any
 * link state other than LINK_SET is reported by name. Under LINK_SET the report is RELAY_UNLOCK
 * when the relay is on and LINK_SET otherwise. Reports go to StatesManager under the parameters'
 * SourceType and SourceId, only when the link state or the relay flag actually changes.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version31 {
    internal class VirtualReader : BaseReader {
        private bool _relayOn = false;
        private LinkState _linkState;

        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
            : base(parameters, msgSender) {
            updateState(rootLinkState);
        }

        /// <summary>
        /// Only values from 1000 upward count: 1000 yields 1000, while 999 or 0 yields null.
        /// </summary>
        internal override int? Number {
            get {
                int number = _parameters.GetParamAsInt32("_num_virtual_rdr");
                return number >= 1000 ? number : (int?)null;
            }
        }

        internal override void UpdateState(LinkState newState) {
            updateState(newState);
        }

        internal override void ParentStateUpdated(LinkState newState) {
            updateState(newState);
        }

        internal void UpdateState(bool newRelayState) {
            if (_relayOn == newRelayState)
                return;

            _relayOn = newRelayState;
            updateStateInIntellect();
        }

        /// <summary>
        /// UpdateState(LinkState) and ParentStateUpdated both end here, so own and parent updates
        /// are treated alike. The constructor's call reports nothing if the root state equals the
        /// field's default.
        /// </summary>
        private void updateState(LinkState newState) {
            if (newState == _linkState)
                return;

            _linkState = newState;
            updateStateInIntellect();
        }

        private void updateStateInIntellect() {
            string state;
            if (_linkState != LinkState.LINK_SET)
                state = _linkState.ToString();
            else {
                if (_relayOn)
                    state = ReaderState.RELAY_UNLOCK.ToString();
                else
                    state = LinkState.LINK_SET.ToString();
            }

            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, state);
        }
    }
}
