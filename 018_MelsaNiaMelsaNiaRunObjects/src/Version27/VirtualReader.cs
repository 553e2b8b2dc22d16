/*
 * Models a reader without a link of its own. It shows the parent's link state, or RELAY_UNLOCK
 * when the link is set and the relay is on, and publishes it to StatesManager under its own source
 * type and id whenever the link or relay state changes.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    internal class VirtualReader : BaseReader
    {
        private bool _relayOn;
        private LinkState _linkState;

        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender)
            : base(parameters, msgSender)
        {
        }

        /// <summary>
        /// Only a _num_virtual_rdr of 1000 or more counts as a number; smaller values give null, so
        /// 999 yields no number.
        /// </summary>
        internal override int? Number
        {
            get
            {
                int num = _parameters.GetParamAsInt32("_num_virtual_rdr");
                if (num >= 1000) 
                {
                    return num;
                }
                return null;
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

        internal void UpdateState(bool newRelayState)
        {
            if (_relayOn == newRelayState) return;
            _relayOn = newRelayState;
            updateStateInIntellect();
        }

        private void updateState(LinkState newState)
        {
            if (newState == _linkState) return;
            _linkState = newState;
            updateStateInIntellect();
        }

        private void updateStateInIntellect()
        {
            string state;
            // The link state takes precedence, so a relay change while the link is down
            // republishes the link state unchanged.
            if (_linkState != LinkState.LINK_SET)
            {
                state = _linkState.ToString();
            }
            else 
            {
                if (_relayOn)
                {
                    state = ReaderState.RELAY_UNLOCK.ToString();
                }
                else
                {
                    state = LinkState.LINK_SET.ToString();
                }
            }
            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, new string[] { state });
        }
    }
}
