/*
 * Keeps the link state of one device and sends each real change to two places. StatesManager
 * receives it under the message's SourceType and SourceId, and every VirtualReader in
 * VirtualReaders receives it too.
 */
using System.Collections.Generic;
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(DRAREREX.Misc.Msg parameters,MessageSenderWrapper msgSender):base(parameters,msgSender)
        {
        }

        internal override void UpdateState(LinkState newState)
        {
            // A repeated state is dropped, so StatesManager and the readers only see transitions.
            if(newState== _linkState)
                return;
            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType,_parameters.SourceId,new[] {_linkState.ToString()});

            foreach (var rdr in VirtualReaders.Values)
            {
                rdr.UpdateState(_linkState);
            }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            // When the parent reports LINK_SET, this object's own state stays as it is; it takes
            // on any other parent state.
            if(newState!=LinkState.LINK_SET)
                UpdateState(newState);
        }
    }
}
