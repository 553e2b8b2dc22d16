/*
 * Keeps the link state of one IO16 source and passes every real change on to the StatesManager and
 * to its nested virtual readers. Changes coming from a parent are only taken up when they are not
 * LINK_SET.
 */
using System.Collections.Generic;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Loaders;

namespace MelsaNia.MelsaNiaRun.Objects.Version31
{
    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;
        internal LinkState LinkState { get { return _linkState; } }

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
        {}

        internal override void UpdateState(LinkState newState)
        {
            // Returning early when the state is unchanged stops a repeated state from being
            // reported again and from reaching every nested reader again.
            if (newState == _linkState) return;

            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());

            //Update nested readers
            foreach (var reader in VirtualReaders.Values)
            {
                ((BaseChild)reader).UpdateState(_linkState);
            }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            // A parent's LINK_SET is ignored, so this object only becomes linked through its own
            // UpdateState call. Any other parent state is passed straight on.
            if (newState != LinkState.LINK_SET) UpdateState(newState);
        }
    }
}
