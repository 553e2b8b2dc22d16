/*
 * Keeps an IO16 module's link state and its virtual readers, keyed by string. Each link change is
 * published to StatesManager and then pushed to every virtual reader.
 */
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	public class IoxWinda : BaseChild
	{
		internal LinkState LinkState => _linkState;

		internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

		private LinkState _linkState;

		public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
		{
		}

		internal override void UpdateState(LinkState newState)
		{
			if (newState == _linkState) return;
			_linkState = newState;

			StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());

			foreach (var reader in VirtualReaders.Values)
			{
				reader.UpdateState(_linkState);
			}
		}

		internal override void ParentStateUpdated(LinkState newState)
		{
			// A parent LINK_SET is ignored, so the module's own link state stays as reported. Any
			// other parent state overrides it.
			if (newState != LinkState.LINK_SET) UpdateState(newState);
		}
	}
}
