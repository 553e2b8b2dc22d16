/*
 * Tracks the link state of an IO16 child, reports each change to StatesManager and passes it on to
 * every virtual reader held in VirtualReaders.
 */
using DRAREREX.Misc;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.Version33 {
    public class IoxWinda : BaseChild {
        private LinkState _linkState;

        internal LinkState LinkState {
            get { return _linkState; }
        }

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender)
            : base(parameters, msgSender) {
        }

        /// <summary>
        /// On a real change, this device's own state is reported first; then each virtual reader
        /// receives the same state. A repeated state does nothing.
        /// </summary>
        internal override void UpdateState(LinkState newState) {
            if (newState == _linkState)
                return;

            _linkState = newState;

            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());
            foreach (VirtualReader vrdr in VirtualReaders.Values)
                vrdr.UpdateState(_linkState);
        }

        /// <summary>
        /// Parent states other than LINK_SET are adopted, so a parent losing its link takes this
        /// device with it. A parent's LINK_SET is ignored, and this device keeps its state until
        /// UpdateState is called directly.
        /// </summary>
        internal override void ParentStateUpdated(LinkState newState) {
            if (newState != LinkState.LINK_SET)
                UpdateState(newState);
        }
    }
}
