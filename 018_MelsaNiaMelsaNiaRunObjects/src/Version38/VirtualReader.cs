/*
 * Publishes a virtual reader's state under its own SourceType and SourceId by combining link state
 * with a relay flag. Any link other than LINK_SET is reported as it is. Otherwise the reader
 * reports RELAY_UNLOCK when the relay is on, else LINK_SET.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal class VirtualReader : BaseReader
	{
		internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState) : base(parameters, msgSender)
		{
			updateState(rootLinkState);
		}

		internal override int? Number
		{
			// Values below 1000 yield null, so 999 gives null and 1000 gives 1000.
			get { return _parameters.GetParamAsInt32("_num_virtual_rdr") < 1000 ? (int?)null : _parameters.GetParamAsInt32("_num_virtual_rdr"); }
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
			// Unchanged states publish nothing. The constructor therefore publishes only when
			// rootLinkState differs from the field's default.
			if (newState == _linkState) return;
			_linkState = newState;
			updateStateInIntellect();
		}

		private void updateStateInIntellect()
		{
			string state;
			if (_linkState != LinkState.LINK_SET)
			{
				state = _linkState.ToString();
			}
			else if (_relayOn)
			{
				state = ReaderState.RELAY_UNLOCK.ToString();
			}
			else
			{
				state = LinkState.LINK_SET.ToString();
			}
			StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, state);
		}

		private bool _relayOn;
		private LinkState _linkState;
	}
}
