/*
 * Combines a link state and a relay flag into one state string for StatesManager. A link state
 * other than LINK_SET is shown as is; under LINK_SET the relay flag picks RELAY_UNLOCK or
 * LINK_SET. Own and parent link updates are handled alike, and a state is published only when a
 * stored value changes.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
	/// <summary>
	/// Virtual device to support multi pass. Support fully only hardware method AskForPin
	/// </summary>
	internal class VirtualReader : BaseReader
	{
		private bool _relayOn;
		private LinkState _linkState;

		internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
		{
		}

		internal override int? Number
		{
			get
			{
				var num = _parameters.GetParamAsInt32("_num_virtual_rdr");
				// Only values of 1000 or more count as a number; for example, 999 yields null.
				if (num >= 1000)
					return num;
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
			if (_linkState != LinkState.LINK_SET)
				state = _linkState.ToString();
			else state = _relayOn ? ReaderState.RELAY_UNLOCK.ToString() : LinkState.LINK_SET.ToString();
			StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, state);
		}
	}
}
