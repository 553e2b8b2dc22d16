/*
 * Tracks one IO16 device's link state and passes each change to the shared StatesManager and to
 * every virtual reader in its string-keyed dictionary.
 */
using DRAREREX.Misc;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;
        internal LinkState LinkState
        {
            get
            {
                return _linkState;
            }
        }

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender)
            : base(parameters, msgSender)
        {

        }

        internal override void UpdateState(LinkState newState)
        {
            // Repeating the current state returns early, so neither the states manager nor the
            // virtual readers receive duplicates.
            if (newState == _linkState)
                return;
            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, new string[] { _linkState.ToString() });

            foreach (var i in this.VirtualReaders.Values)
            {
                i.UpdateState(_linkState);
            }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            // LINK_SET from the parent is ignored, so only the device's own UpdateState can report
            // it; any other parent state is passed straight down.
            if (newState != LinkState.LINK_SET)
            {
                this.UpdateState(newState);
            }
        }
    }
}
