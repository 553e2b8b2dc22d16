/*
 * Publishes a virtual reader's state: its link state unless the link is LINK_SET, in which case
 * the relay flag chooses between RELAY_UNLOCK and LINK_SET. Direct and parent link updates take
 * the same path, and each update method publishes only on an actual change.
 */
using System;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    internal class VirtualReader : BaseReader
    {
        bool _relayOn;
        LinkState _linkState;

        /// <summary>
        /// If rootLinkState equals the default LinkState value, nothing is published here.
        /// </summary>
        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState) : base(parameters, msgSender)
        {
            updateState(rootLinkState);
        }

        internal override int? Number
        {
            get
            {
                // Values below 1000 mean no number: 999 gives null, 1000 gives 1000.
                var number = _parameters.GetParamAsInt32("_num_virtual_rdr");
                if (number < 1000)
                    return null;

                return number;
            }
        }
        internal override void UpdateState(LinkState newState)
        {
            updateState(newState);
        }
        internal override void ParentStateUpdated(LinkState newState)
        {
            updateState(newState);
        }
        /// <summary>
        /// A relay change during a lost link is stored but only becomes visible once the link
        /// returns to LINK_SET.
        /// </summary>
        internal void UpdateState(Boolean newRelayState)
        {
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
            String stateToSend;
            if (_linkState != LinkState.LINK_SET)
                stateToSend = _linkState.ToString();
            else
                stateToSend = _relayOn ? ReaderState.RELAY_UNLOCK.ToString() : LinkState.LINK_SET.ToString();

            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, stateToSend);
        }
    }
}
