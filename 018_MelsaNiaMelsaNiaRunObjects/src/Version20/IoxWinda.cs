/*
 * Tracks the link state of an IO16 board and reports each real change to StatesManager under its
 * source type and id. Parent updates are passed on except LINK_SET, so the parent regaining its
 * link does not by itself mark the board as linked.
 */
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
	public class IoxWinda : BaseChild
	{
		private LinkState _linkState;

		internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

		public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
		{
		}

		internal override void UpdateState(LinkState newState)
		{
			if (newState == _linkState) return;
			_linkState = newState;
			StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());
		}

		internal override void ParentStateUpdated(LinkState newState)
		{
			if (newState != LinkState.LINK_SET) UpdateState(newState);
		}
	}
}
