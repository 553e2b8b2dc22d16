/*
 * Reports the state of a reader that exists only in configuration, joining its parent's link state
 * with a list of reader states. The result goes to StatesManager under the parameters' SourceType
 * and SourceId. Link updates from the object and from its parent both go through updateState, and
 * each actual change rebuilds the report in updateStateInIntellect.
 */
using System;
using System.Runtime.CompilerServices;
using DRAREREX.Misc;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	class VirtualReader : BaseReader
	{
		private LinkState _linkState;
		private List<ReaderState> _readerStates = new  List<ReaderState>();

		internal VirtualReader(DRAREREX.Misc.Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
			: base(parameters, msgSender)
		{
			// If rootLinkState equals the field's default value, nothing is reported yet.
			this.updateState(rootLinkState);
		}

		internal override int? Number
		{
			get
			{
				//считаем что для версий 46 <= version < 51 виртуальный номер должен задаваться в unified нумерации
				//(иначе неясно зачем столь странная фильтрация)
				int n = this._parameters.GetParamAsInt32("_num_virtual_rdr");

				// Numbers below 1000 count as unset and give null, e.g. 1005 returns 1005 and 5
				// returns null.
				if (n >= 1000)
				{
					return n;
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
            // A reordered list counts as a change, and the caller's list is stored, not copied.
            if (this._readerStates.SequenceEqual(readerStates))
            {
                return;
            }

            this._readerStates = readerStates;
            this.updateStateInIntellect();
        }


        private void updateState(LinkState newState)
	    {
		    if (newState == this._linkState)
		    {
			    return;
		    }
		    this._linkState = newState;

			this.updateStateInIntellect();

	    }

        private void updateStateInIntellect()
        {
            string[] states;
            // A link other than LINK_SET wins; reader states are kept, not cleared, while the link
            // is down, so they reappear once LINK_SET returns.
            if (this._linkState != LinkState.LINK_SET)
            {
                states = new string[] {this._linkState.ToString()};
            }
            else if (this._readerStates.Count > 0)
            {
                states = Array.ConvertAll(this._readerStates.ToArray(), tmp => tmp.ToString());
            }
            else
            {
                // With LINK_SET and no reader states, LINK_SET itself is reported.
                states = new string[] { LinkState.LINK_SET.ToString() };
            }
            
            StatesManager.Inst.UpdateState(this.Parameters.SourceType, this.Parameters.SourceId, states);
        }
	}
}
