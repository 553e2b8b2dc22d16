/*
 * Reader with no hardware behind it, shown in StatesManager by its parent's link state, or while
 * linked by whether its relay is on.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version37 {
    internal class VirtualReader : BaseReader {
        bool _relayOn;
        LinkState _linkState;

        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
            : base(parameters, msgSender) {
                // If rootLinkState equals the default _linkState, updateState returns early and
                // nothing is published on construction.
                updateState(rootLinkState);
        }

        /// <summary>
        /// Only values of 1000 and up count as a number: 999 gives null, 1000 gives 1000.
        /// </summary>
        internal override int? Number {
            get {
                int param = _parameters.GetParamAsInt32("_num_virtual_rdr");
                if (param < 1000) return null;
                return param;
            }
        }

        internal override void UpdateState(LinkState newState) { updateState(newState); }

        internal override void ParentStateUpdated(LinkState newState) { updateState(newState); }

        internal void UpdateState(bool newRelayState) {
            if (_relayOn == newRelayState) return;
            _relayOn = newRelayState;
            updateStateInIntellect();
        }

        void updateState(LinkState newState) {
            if (newState == _linkState) return;
            _linkState = newState;
            updateStateInIntellect();
        }

        void updateStateInIntellect() {
            string strState;
            // A link that is not LINK_SET is shown as-is; when linked, a relay that is on shows
            // RELAY_UNLOCK, otherwise LINK_SET.
            if (_linkState != LinkState.LINK_SET) strState = _linkState.ToString();
            else strState = _relayOn ? ReaderState.RELAY_UNLOCK.ToString() : LinkState.LINK_SET.ToString();
            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, strState);
        }
    }
}
