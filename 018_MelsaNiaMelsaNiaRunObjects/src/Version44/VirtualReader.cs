/*
 * Holds a virtual reader's link state and reader-state list and publishes them to StatesManager
 * under the Parameters source type and id. Unlike the physical reader, it has no active-state
 * gate. The link-state UpdateState override and ParentStateUpdated both route to updateState, and
 * any changed list or link state triggers a republish.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    /// <summary>
    /// Это виртуальный считыватель, хранит только состояние и не может обрабатывать пользовательскую реакцию
    /// </summary>
    class VirtualReader : BaseReader
    {
        LinkState _linkState;

        List<ReaderState> _readerStates = new List<ReaderState>();

        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState) : base(parameters, msgSender)
        {
            // If rootLinkState equals the default LinkState value, updateState returns early and
            // nothing is published here.
            updateState(rootLinkState);
        }

        internal override int? Number
        {        
            get
            {
                // номер должен быть >= 1000 иначе это не виртуальный считыватель
                int v = _parameters.GetParamAsInt32("_num_virtual_rdr");
                // Values below 1000 give null; for example, 999 gives null and 1000 gives 1000.
                return (v < 1000) ? null : ((int?)v);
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

        internal void UpdateState(List<ReaderState> readerStates)
        {
            if (_readerStates.SequenceEqual(readerStates))
                return;

            _readerStates = readerStates;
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
            string[] stateStrings;

            // Outside LINK_SET only the link state is shown, even when reader states are stored.
            // Under LINK_SET with an empty list, LINK_SET itself is published.
            if(_linkState != LinkState.LINK_SET)
            {
                stateStrings = new [] {_linkState.ToString()}; 
            }
            else if(_readerStates.Count > 0)
            {
                stateStrings = Array.ConvertAll(_readerStates.ToArray(), tmp => tmp.ToString());
            }
            else
            {
                stateStrings = new[] { LinkState.LINK_SET.ToString() };
            }
            
            // обновляем состояние в интеллекте при изменении состояния
            StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, stateStrings);
        }
    }
}
