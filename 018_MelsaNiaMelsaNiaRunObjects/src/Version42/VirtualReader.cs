/*
 * Publishes a virtual reader's state to StatesManager by combining its link state with a list of
 * reader states. Both UpdateState overloads and ParentStateUpdated store new input only when it
 * differs, then republish. When the link is not set, only the link state is reported. When it is
 * set, the reader states are reported, or LINK_SET if there are none.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    class VirtualReader : BaseReader
    {
        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
            : base(parameters, msgSender)
        {
            // The root link state is applied at once, so construction publishes unless that state
            // equals the enum's default value.
            updateState(rootLinkState);
        }

        internal override int? Number
        {
            get
            {
                var res = _parameters.GetParamAsInt32("_num_virtual_rdr");
                // Only parameter values of 1000 or more count as a virtual reader number; anything
                // lower yields null.
                if (res >= 1000)
                {
                    return res;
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

        private LinkState _linkState;
        private List<ReaderState> _readerStates = new List<ReaderState>();
        private void updateState(LinkState newState)
        {
            if (newState == _linkState)
                return;
            _linkState = newState;

            updateStateInIntellect();
        }

        internal void UpdateState(List<ReaderState> readerStates)
        {
            // SequenceEqual compares in order, so the same states in another order still
            // republish; the caller's list is then kept by reference.
            if (_readerStates.SequenceEqual(readerStates))
            {
                return;
            }

            this._readerStates = readerStates;
            updateStateInIntellect();
        }

        private void updateStateInIntellect()
        {
            string[] states;
            // Example: LINK_SET with states [A, B] publishes both names, while any other link
            // state publishes only its own name and hides the reader states.
            if (_linkState != LinkState.LINK_SET)
            {
                states = new string[] { _linkState.ToString() };
            }
            else if(_readerStates.Count > 0)
            {
                states = Array.ConvertAll(_readerStates.ToArray(), (tmp) => { return tmp.ToString(); });
            }
            else
            {
                states = new string[] { LinkState.LINK_SET.ToString() };
            }

            StatesManager.Inst.UpdateState(this.Parameters.SourceType, this.Parameters.SourceId, states);
        }
    }
}
