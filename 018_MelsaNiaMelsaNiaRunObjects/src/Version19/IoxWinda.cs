/*
 * Tracks one child's link state and forwards each change to StatesManager as a string keyed by
 * source type and id. Parent updates are passed down except LINK_SET, and the class also holds a
 * name-keyed map of VirtualReader objects.
 */
using DRAREREX.Misc;
using log4net;
using MelsaNia.MelsaNiaRun.Objects.Version1;
using MelsaNia.MelsaNiaRun.Objects.Version1.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
	public class IoxWinda : BaseChild
	{
		private LinkState _linkState;
		internal readonly System.Collections.Generic.Dictionary<string, VirtualReader> VirtualReaders = new System.Collections.Generic.Dictionary<string, VirtualReader>();

		public IoxWinda(Msg parameters, MessageSenderWrapper msgSender)
			: base(parameters, msgSender)
		{
		}

		internal override void UpdateState(LinkState newState)
		{
			// A repeated state returns early, so StatesManager hears only of real changes; a first
			// call equal to default(LinkState) is dropped too.
			if (newState == this._linkState)
			{
				return;
			}

			this._linkState = newState;
			StatesManager.Inst.UpdateState(this._parameters.SourceType, this._parameters.SourceId, this._linkState.ToString());
		}


		internal override void ParentStateUpdated(LinkState newState)
		{
			// A parent reaching LINK_SET leaves this child's state unchanged; every other parent
			// state is copied down.
			if (newState != LinkState.LINK_SET)
			{
				this.UpdateState(newState);
			}
		}
	}

}
