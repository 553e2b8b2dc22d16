/*
 * Child object that keeps its own link state and reports each change to the states manager, keyed
 * by the source type and id from its parameters. It also holds a lookup of virtual readers by
 * string key.
 */
using DRAREREX.Misc;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    public class IoxWinda : BaseChild
    {
        LinkState _linkState;

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender) { }

        internal override void UpdateState(LinkState newState)
        {
            // A repeated state is neither stored again nor reported.
            if (newState == _linkState)
                return;
            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            // A parent regaining its link does not mark this object linked; any other parent state
            // is passed on as its own.
            if (newState == LinkState.LINK_SET)
                return;
            UpdateState(newState);
        }
    }
}
