/*
 * Keeps a virtual reader's link state and reader states and republishes them to StatesManager
 * whenever either one changes. Link state comes in through the constructor, UpdateState and
 * ParentStateUpdated; reader states come from the list overload. Updates equal to the stored value
 * return early, so StatesManager is only called on a real change.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MelsaNia.Objects;
    using MelsaNia.Objects.Controllers;

    /// <summary>
    /// Класс представляет картридер
    /// </summary>
    internal class VirtualReader : BaseReader
    {
        private LinkState _linkState;
        private List<ReaderState> _readerStates = new List<ReaderState>();

        internal VirtualReader(DRAREREX.Misc.Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
            : base(parameters, msgSender)
        {            
            this.updateState(rootLinkState);
        }

        internal override int? Number
        {
            get
            {
                // Values below 1000 are not treated as a virtual reader number and give null; 1000
                // itself is returned.
                var number = _parameters.GetParamAsInt32("_num_virtual_rdr");
                if (number >= 1000)
                {
                    return number;
                }

                return null;
            }
        }

        internal override void UpdateState(LinkState newState)
        {
            this.updateState(newState);
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            this.updateState(newState);
        }

        internal void UpdateState(List<ReaderState> readerStates)
        {            
            // Compares element by element in order, so the same states reordered still count as a
            // change.
            if (_readerStates.SequenceEqual(readerStates))
            {
                return;
            }
            
            _readerStates = readerStates;
            this.updateStateInIntellect();
        }

        private void updateState(LinkState newState)
        {
            if (newState == _linkState)
            {
                return;
            }
            _linkState = newState;
            this.updateStateInIntellect();
        }

        private void updateStateInIntellect()
        {
            string[] states;
            // Unless the link is LINK_SET, only the link state is published; with the link set,
            // reader states win, falling back to LINK_SET when the list is empty.
            if (_linkState != LinkState.LINK_SET)
            {
                states = new string[] { _linkState.ToString() };
            }
            else if (_readerStates.Count > 0)
            {
                states = Array.ConvertAll<ReaderState, string>(this._readerStates.ToArray(), tmp => tmp.ToString());
            }
            else
            {
                states = new string[] { LinkState.LINK_SET.ToString() };
            }
            StatesManager.Inst.UpdateState(this.Parameters.SourceType, this.Parameters.SourceId, states);
        }
    }
}
