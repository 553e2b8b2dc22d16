/*
 * Combines a reader's link state and relay flag into one state string and reports it to
 * StatesManager when either changes. Both the LinkState UpdateState and ParentStateUpdated go
 * through updateState. The bool overload tracks the relay separately, and both paths end in
 * updateStateInIntellect.
 */
using MelsaNia.MelsaNiaRun.Messaging;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    class VirtualReader : BaseReader
    {
        private bool _relayOn;
        private LinkState _linkState;

        internal VirtualReader(DRAREREX.Misc.Msg parameters,
            MessageSenderWrapper msgSender, LinkState rootLinkState)
            : base(parameters, msgSender)
        {
            // Seeds the link state from the root. If rootLinkState equals the field's default,
            // nothing is reported here.
            updateState(rootLinkState);
        }

        /// <summary>
        /// Values below 1000 give null. For example, 999 yields null and 1005 yields 1005, with the
        /// parameter read twice.
        /// </summary>
        internal override int? Number => _parameters.GetParamAsInt32("_num_virtual_rdr") < 1000
            ? (int?) null
            : _parameters.GetParamAsInt32("_num_virtual_rdr");

        internal override void UpdateState(LinkState newState)
        {
            updateState(newState);
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            updateState(newState);
        }

        internal void UpdateState(bool newRelayState)
        {
            // An unchanged relay flag is ignored, so StatesManager only sees transitions.
            if (_relayOn == newRelayState)
                return;
            _relayOn = newRelayState;

            updateStateInIntellect();
        }

        private void updateState(LinkState newState)
        {
            if (newState == _linkState)
                return;
            _linkState = newState;
            updateStateInIntellect();
        }


        private void updateStateInIntellect()
        {
            // While the link is not LINK_SET, the link state is reported as it is. Only under
            // LINK_SET does the relay matter: RELAY_UNLOCK when it is on, and LINK_SET otherwise.
            var state = _linkState != LinkState.LINK_SET
                ? _linkState.ToString()
                : _relayOn ? ReaderState.RELAY_UNLOCK.ToString() : LinkState.LINK_SET.ToString();
            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, new[] {state});
        }
    }
}
